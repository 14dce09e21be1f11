namespace JALRILOR
{
// Which main window AppContext opens next
public enum MainForms { Start, Comm, End, Exit }
}	// End of namespace
