using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;

namespace Teltavan
{ //=====================================================`Teltavan.WalkClassFields`=====
public class WalkClassFields
{ //+++++++++~~~~~~~~~~Constants+++++++++~~~~~~~~~~Constants+++++++++~~~~~~~~~~Const
public const int ArrayMaxLength = 65536;

//+++++++++~~~~~~~~~~Fields+++++++++~~~~~~~~~~Fields+++++++++~~~~~~~~~~Fields+
List<Record> Recs;
StringBuilder KeyName;
List<FieldInfo> FieldInfoList;
bool Flag;

//++++++++~~~~~~~~~~Constructors+++++++++~~~~~~~~~~Constructors++++++++
public WalkClassFields(List<Record> Records)
{
Recs = Records;
KeyName = new StringBuilder(128);
FieldInfoList = new List<FieldInfo>(4);
}

//+++++++++~~~~~~~~~~Methods+++++++++~~~~~~~~~~Methods+++++++++~~~~~~~~~~Methods++++
void AddRec(Record Rec)
{
var i = Recs.BinarySearch(Rec);
if (i >= 0)
	throw new InternalException("Duplicate \"" + Rec.Key + "\".");
Recs.Insert(~i, Rec);
}

public void Start(Type typ, object obj, bool Flag)
{
this.Flag = Flag; // Save or use what I need.
KeyName.Length = 0;
FieldInfoList.Clear();
Always.Assert(typ.IsClass);
WalkObject(typ, obj, obj, ParentTypes.Object, 0);
}

void WalkObject(Type typ, object obj, object Parent,
  ParentTypes ParentType, int Index)
{
var Pos = KeyName.Length;
MemberInfo[] Members;
int MembersLength;
FieldInfo fi;
object FieldVal;
Type tField;
Members = FormatterServices.GetSerializableMembers(typ);
MembersLength = Members.Length;
for (var Next = 0; Next < MembersLength; Next++)
{	if ((Members[Next].MemberType & MemberTypes.Field) != 0)
	{	fi = (FieldInfo)Members[Next];
		if (fi.IsInitOnly || fi.IsStatic) continue;
		FieldVal = fi.GetValue(obj);
		tField = fi.FieldType;	//That is the declared type, FieldVal may be
									//derived from this type.
		KeyName.Length = Pos;
		KeyName.Append(fi.Name);
		// Handle simple, array, class, and struct.
		WalkElement(tField, FieldVal, fi, Parent, ParentType, Index);
	}
}
} //-WalkObject

void WalkElement(Type t, object o, FieldInfo fi,
  object Parent, ParentTypes ParentType, int Index)
{
// This method handles any element typed in Elem.
// If it is a simple type, it adds it to the list.
// If it is an array or class, it calls another walker.
// If it is a struct, it calls the Class Walker.

if (t.IsArray)
{	WalkArray((Array)o);
}
else if (IsList(t))
{	WalkList((IList)o);
}
else if (ReferenceEquals(t, typeof(bool))
  || ReferenceEquals(t, typeof(byte))
  || ReferenceEquals(t, typeof(sbyte))
  || ReferenceEquals(t, typeof(short))
  || ReferenceEquals(t, typeof(ushort))
  || ReferenceEquals(t, typeof(int))
  || ReferenceEquals(t, typeof(uint))
  || ReferenceEquals(t, typeof(long))
  || ReferenceEquals(t, typeof(ulong))
  || ReferenceEquals(t, typeof(char))
  || ReferenceEquals(t, typeof(double))
  || ReferenceEquals(t, typeof(float))
  || ReferenceEquals(t, typeof(string))
  || ReferenceEquals(t, typeof(StringBuilder))
  || ReferenceEquals(t, typeof(Structs.FormStateFix))
  || ReferenceEquals(t, typeof(Structs.FormStateSize))
  || t.IsEnum)
{	var rec = new Record(KeyName.ToString(), t, o, fi, Parent,
	  ParentType, Index, int.MaxValue, FieldInfoList.ToArray(), Flag);
	AddRec(rec);
}
else if (t.IsPrimitive)
{	throw new InternalException(KeyName.ToString() + " is an unsupported primitive.");
}
else if (t.IsClass)
{	if (o == null)
		throw new InternalException(KeyName.ToString() + " is null.");
	KeyName.Append('.');
	var cl_old = FieldInfoList;
	FieldInfoList = new List<FieldInfo>(4);
	WalkObject(t, o, o, ParentTypes.Object, 0);
	FieldInfoList = cl_old;
}
else if (t.IsValueType)
{	// ValueType is a struct, so it has to be within an object or a list.
	// It currently can not be within an array without enveloping it.
	if (ParentType == ParentTypes.Object)	//Inside an object?
	{	if (o == null)
			throw new InternalException(KeyName.ToString() + " is null.");
		KeyName.Append('.');
		FieldInfoList.Add(fi);
		WalkObject(t, o, Parent, ParentTypes.Object, 0);
		FieldInfoList.RemoveAt(FieldInfoList.Count - 1);
	}
	else
		throw new InternalException(KeyName.ToString()
		  + " has unsupported value/struct type.");
}
else	//ie, not supported at all.
{	throw new InternalException(KeyName.ToString() + " is not supported (unknown).");
}

}//--WalkElement

void WalkArray(Array a)
{
if (a == null)
	throw new InternalException(KeyName.ToString() + " is null.");
if (a.IsReadOnly)
	return;	//Ignore this array.

// Check bounds.
if (a.Rank != 1)
	throw new InternalException(KeyName.ToString() + " is multidimensional.");
var LowerBound = a.GetLowerBound(0);
var UpperBound = a.GetUpperBound(0);
if (a.GetLongLength(0) >= ArrayMaxLength
  || LowerBound >= int.MaxValue || UpperBound >= int.MaxValue)
	throw new InternalException(KeyName.ToString() + " has too many items.");
if (UpperBound < LowerBound)
	throw new InternalException(KeyName.ToString() + " has no items.");

// Check for an array of homogeneous simple items.
var tArray = a.GetType();
var tElem = tArray.GetElementType();
var tSimpleElem = tElem == typeof(object) ? null : tElem;
var IsSimple = true;
for (var Next = LowerBound; Next <= UpperBound; Next++)
{	var ElemVal = a.GetValue(Next);
	tArray = ElemVal == null ? tSimpleElem : ElemVal.GetType();
	if (tSimpleElem == null)
		tSimpleElem = tArray;
	if (tArray == null)
		continue;	//If all values are null, we discard the entire array.
	if (tSimpleElem != tArray || !IsSimpleElement(tArray))
	{	IsSimple = false;	//Not homogeneous or not simple.
		break;
	}
}//--for each element.

if (IsSimple)
{	//All non-null elements share one simple type.
	//  Add the array itself to the list as an item.
	if (tSimpleElem == null)
		return;	//Again, we discard the entire array.
	var rec = new Record(KeyName.ToString(), tSimpleElem, null, null, a,
	  ParentTypes.Array, LowerBound, UpperBound, null, Flag);
	AddRec(rec);
	return;
}

//At least 1 element is complex, so we don't have a simple array, so walk each item.
KeyName.Append('.');
var Start = KeyName.Length;
for (var Next = LowerBound; Next <= UpperBound; Next++)
{	KeyName.Length = Start;
	KeyName.Append(Next.ToString(CultureInfo.InvariantCulture));
	var ElemVal = a.GetValue(Next);
	tArray = ElemVal == null ? tElem : ElemVal.GetType();
	WalkElement(tArray, ElemVal, null, a, ParentTypes.Array, Next);
}
} //-WalkArray

void WalkList(IList a)
{
if (a == null)
	throw new InternalException(KeyName.ToString() + " is null.");
if (a.IsReadOnly)
	return;	//Ignore this list.

// Check size.
var Count = a.Count;
if (Count < 0 || Count >= ArrayMaxLength)
	throw new InternalException(KeyName.ToString() + " has too many items.");

// Check for an array of homogeneous simple items.
var tList = a.GetType();
var tElem = tList.GetElementType();
if (tList.IsGenericType)	//eg, List<string>.
{	var Args = tList.GetGenericArguments();
	if (Args.Length != 1)
		throw new InternalException("Invalid IList<>.");	//Should never happen.
	tElem = Args[0];
}
var tSimpleElem = tElem == typeof(object) ? null : tElem;
var IsSimple = true;
for (var Next = 0; Next < Count; Next++)
{	var ElemVal = a[Next];
	tList = ElemVal == null ? tSimpleElem : ElemVal.GetType();
	if (tSimpleElem == null)
		tSimpleElem = tList;
	if (tList == null)
		continue;	//If all values are null, we discard the entire array.
	if (tSimpleElem != tList || !IsSimpleElement(tList))
	{	IsSimple = false;	//Not homogeneous or not simple.
		break;
	}
}//--for each element.

if (IsSimple)
{	//All non-null elements share one simple type.
	//  Add the list itself to the list as an item.
	if (tSimpleElem == null)
		return;	//Again, we discard the entire array.
	var rec = new Record(KeyName.ToString(), tSimpleElem, null, null, a,
	  ParentTypes.List, 0, Count - 1, null, Flag);
	AddRec(rec);
	return;
}

//At least 1 element is complex, so we don't have a simple array, so walk each item.
KeyName.Append('.');
var Pos = KeyName.Length;
for (var Next = 0; Next < Count; Next++)
{	KeyName.Length = Pos;
	KeyName.Append(Next.ToString(CultureInfo.InvariantCulture));
	var ElemVal = a[Next];
	tList = ElemVal == null ? tElem : ElemVal.GetType();
	WalkElement(tList, ElemVal, null, a, ParentTypes.List, Next);
}
} //-WalkList

bool IsSimpleElement(Type t)
{
if (t.IsArray)
	return false;
if (ReferenceEquals(t, typeof(bool))
  || ReferenceEquals(t, typeof(byte))
  || ReferenceEquals(t, typeof(sbyte))
  || ReferenceEquals(t, typeof(short))
  || ReferenceEquals(t, typeof(ushort))
  || ReferenceEquals(t, typeof(int))
  || ReferenceEquals(t, typeof(uint))
  || ReferenceEquals(t, typeof(long))
  || ReferenceEquals(t, typeof(ulong))
  || ReferenceEquals(t, typeof(char))
  || ReferenceEquals(t, typeof(double))
  || ReferenceEquals(t, typeof(float))
  || ReferenceEquals(t, typeof(string))
  || ReferenceEquals(t, typeof(StringBuilder))
  || t.IsEnum)
	return true;
return false;
} //-IsSimpleElement

bool IsList(Type Typ)
{
foreach (var tIfc in Typ.GetInterfaces())
{	if (tIfc.IsGenericType)
	{	if (ReferenceEquals(tIfc.GetGenericTypeDefinition(),
		  typeof(System.Collections.Generic.IList<>)))
			return true;
	}
	else if (ReferenceEquals(tIfc, typeof(IList)))
		return true;
}
return false;
}//--IsList

//+++++++++~~~~~~~~~~Classes+++++++++~~~~~~~~~~Classes+++++++++~~~~~~~~~~Classes+++++
//Note that a field in the class and a simple array in memory are the same
//  record to us. Arrays of complex types are treated as items, as if each
//  item was in the KeyName sequentially.
//Note that for a simple item nested in an array, the array becomes the parent of
//  the item.
//Note that Record implements IComparable so List.BinarySearch works.
public class Record : IEquatable<Record>, IComparable<Record>
{
// Fields.
public string Key;
public Type Typ;
public object Obj;
public FieldInfo Field;
public object Parent;
public ParentTypes ParentType;
public int   Index;
public int   UpperBound;
public FieldInfo[] Nested;
public bool Used;
public bool Flag;
//Constructors.
public Record(string Key)
{
this.Key = Key;
}

public Record(string Key, Type Typ, object Obj,
  FieldInfo Field, object Parent, ParentTypes ParentType, int Index,
  int UpperBound, FieldInfo[] Nested, bool Flag)
{
this.Key        = Key;
this.Typ        = Typ;
this.Obj        = Obj;
this.Field      = Field;
this.Parent     = Parent;
this.ParentType = ParentType;
this.Index      = Index;
this.UpperBound = UpperBound;
this.Nested     = Nested;
if (this.Nested != null && this.Nested.Length == 0)	//Okay to disable this test.
	this.Nested = null;
Used     = false;
this.Flag = Flag;
}//--Constructor
//Methods.
public bool Equals(Record Other)
{
if (Other == null) return false;
return this.Key == Other.Key;	//Not by reference.
}

public int CompareTo(Record Other)
  { return Other == null ? 1 : string.CompareOrdinal(Key, Other.Key);    }
} //~Record
public enum ParentTypes { Object, Array, List }

} //====================================================`Teltavan.WalkClassFields`=====
} //=====================================================================`Teltavan`=====
