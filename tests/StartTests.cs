using Xunit;

// The program keeps its state in static classes (Global, Program): one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JALRILOR.Tests
{
public class StartTests
{
}
}
