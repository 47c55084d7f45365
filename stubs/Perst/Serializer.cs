// Stand-in for Perst: reflection-based writer and reader of the object graph (any class, with or
// without [Serializable]; fields of all visibilities, inherited ones included; shared references and
// cycles kept), plus the XML export.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Xml;

namespace Perst
{
    internal class Serializer
    {
        const string Magic = "PerstStandIn/1";
        const byte Null = 0, Ref = 1, Obj = 2, Arr = 3, Struct = 4, Enm = 5, Prim = 6;

        class RefEq : IEqualityComparer<object>
        {
            public new bool Equals(object a, object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(object o) { return RuntimeHelpers.GetHashCode(o); }
        }

        readonly Dictionary<object, int> ids = new Dictionary<object, int>(new RefEq());
        readonly List<object> objs = new List<object>();
        readonly Dictionary<Type, int> typeIds = new Dictionary<Type, int>();
        readonly List<Type> types = new List<Type>();
        readonly List<FieldInfo[]> typeFields = new List<FieldInfo[]>();
        BinaryWriter w;
        BinaryReader r;

        static FieldInfo[] Fields(Type t)
        {
            var list = new List<FieldInfo>();
            if (!t.IsArray && !t.IsEnum)
                for (; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsNotSerialized) list.Add(f);
            return list.ToArray();
        }

        static string FieldName(FieldInfo f) { return f.DeclaringType.Name + "/" + f.Name; }

        public static void Write(BinaryWriter w, object root)
        {
            w.Write(Magic);
            new Serializer { w = w }.Value(root);
        }

        public static object Read(BinaryReader r)
        {
            if (r.ReadString() != Magic) throw new StorageError(StorageError.ErrorCode.DATABASE_CORRUPTED, "not a stand-in store");
            return new Serializer { r = r }.ReadValue();
        }

        // ---- writing ----

        void WriteType(Type t)
        {
            int id;
            if (typeIds.TryGetValue(t, out id)) { w.Write(id); return; }
            typeIds[t] = types.Count;
            w.Write(types.Count);
            types.Add(t);
            w.Write(t.FullName);
            w.Write(t.Assembly.GetName().Name);
            FieldInfo[] fs = Fields(t);
            typeFields.Add(fs);
            w.Write(fs.Length);
            foreach (FieldInfo f in fs) w.Write(FieldName(f));
        }

        void Value(object o)
        {
            if (o == null || o is Delegate) { w.Write(Null); return; }
            Type t = o.GetType();
            int id;
            if (t.IsEnum) { w.Write(Enm); WriteType(t); w.Write(Convert.ToInt64(o)); return; }
            TypeCode tc = Type.GetTypeCode(t);
            if (tc != TypeCode.Object) { w.Write(Prim); w.Write((byte)tc); WritePrim(tc, o); return; }
            if (t.IsValueType) { w.Write(Struct); WriteType(t); WriteFields(o, t); return; }
            if (ids.TryGetValue(o, out id)) { w.Write(Ref); w.Write(id); return; }
            ids[o] = ids.Count;
            if (t.IsArray)
            {
                var a = (Array)o;
                if (a.Rank != 1) throw new NotSupportedException("multi-dimensional array " + t);
                w.Write(Arr); WriteType(t.GetElementType()); w.Write(a.Length);
                foreach (object e in a) Value(e);
                return;
            }
            w.Write(Obj); WriteType(t); WriteFields(o, t);
            var ix = o as GenericIndex;
            if (ix != null)
            {
                w.Write(ix.map.Count);
                foreach (var kv in ix.map) { Value(kv.Key); Value(kv.Value); }
            }
        }

        void WriteFields(object o, Type t)
        {
            foreach (FieldInfo f in typeFields[typeIds[t]]) Value(f.GetValue(o));
        }

        void WritePrim(TypeCode tc, object o)
        {
            switch (tc)
            {
                case TypeCode.Boolean: w.Write((bool)o); break;
                case TypeCode.Char: w.Write((char)o); break;
                case TypeCode.SByte: w.Write((sbyte)o); break;
                case TypeCode.Byte: w.Write((byte)o); break;
                case TypeCode.Int16: w.Write((short)o); break;
                case TypeCode.UInt16: w.Write((ushort)o); break;
                case TypeCode.Int32: w.Write((int)o); break;
                case TypeCode.UInt32: w.Write((uint)o); break;
                case TypeCode.Int64: w.Write((long)o); break;
                case TypeCode.UInt64: w.Write((ulong)o); break;
                case TypeCode.Single: w.Write((float)o); break;
                case TypeCode.Double: w.Write((double)o); break;
                case TypeCode.Decimal: w.Write((decimal)o); break;
                case TypeCode.DateTime: w.Write(((DateTime)o).ToBinary()); break;
                case TypeCode.String: w.Write((string)o); break;
                default: throw new NotSupportedException(tc.ToString());
            }
        }

        // ---- reading ----

        Type ReadType()
        {
            int id = r.ReadInt32();
            if (id < types.Count) return types[id];
            string name = r.ReadString(), asm = r.ReadString();
            Type t = null;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                if (t == null && a.GetName().Name == asm) t = a.GetType(name);
            if (t == null) t = Type.GetType(name + ", " + asm);
            if (t == null) throw new StorageError(StorageError.ErrorCode.CLASS_NOT_FOUND, name + ", " + asm);
            var byName = new Dictionary<string, FieldInfo>();
            foreach (FieldInfo f in Fields(t)) byName[FieldName(f)] = f;
            var fs = new FieldInfo[r.ReadInt32()];
            for (int i = 0; i < fs.Length; i++) byName.TryGetValue(r.ReadString(), out fs[i]); // null: field since removed
            types.Add(t);
            typeFields.Add(fs);
            return t;
        }

        object ReadValue()
        {
            byte tag = r.ReadByte();
            switch (tag)
            {
                case Null: return null;
                case Ref: return objs[r.ReadInt32()];
                case Prim: return ReadPrim((TypeCode)r.ReadByte());
                case Enm: { Type t = ReadType(); return Enum.ToObject(t, r.ReadInt64()); }
                case Struct: { Type t = ReadType(); object o = FormatterServices.GetUninitializedObject(t); ReadFields(o, t); return o; }
                case Arr:
                    {
                        Type et = ReadType();
                        Array a = Array.CreateInstance(et, r.ReadInt32());
                        objs.Add(a);
                        for (int i = 0; i < a.Length; i++) a.SetValue(ReadValue(), i);
                        return a;
                    }
                case Obj:
                    {
                        Type t = ReadType();
                        object o = FormatterServices.GetUninitializedObject(t);
                        objs.Add(o);
                        ReadFields(o, t);
                        var ix = o as GenericIndex;
                        if (ix != null)
                        {
                            int n = r.ReadInt32();
                            ix.map = new Dictionary<object, IPersistent>(n);
                            for (int i = 0; i < n; i++) { object k = ReadValue(); ix.map[k] = (IPersistent)ReadValue(); }
                        }
                        return o;
                    }
                default: throw new StorageError(StorageError.ErrorCode.DATABASE_CORRUPTED, "bad tag " + tag);
            }
        }

        void ReadFields(object o, Type t)
        {
            foreach (FieldInfo f in typeFields[types.IndexOf(t)])
            {
                object v = ReadValue();
                if (f != null && (v == null ? !f.FieldType.IsValueType : f.FieldType.IsInstanceOfType(v))) f.SetValue(o, v);
            }
        }

        object ReadPrim(TypeCode tc)
        {
            switch (tc)
            {
                case TypeCode.Boolean: return r.ReadBoolean();
                case TypeCode.Char: return r.ReadChar();
                case TypeCode.SByte: return r.ReadSByte();
                case TypeCode.Byte: return r.ReadByte();
                case TypeCode.Int16: return r.ReadInt16();
                case TypeCode.UInt16: return r.ReadUInt16();
                case TypeCode.Int32: return r.ReadInt32();
                case TypeCode.UInt32: return r.ReadUInt32();
                case TypeCode.Int64: return r.ReadInt64();
                case TypeCode.UInt64: return r.ReadUInt64();
                case TypeCode.Single: return r.ReadSingle();
                case TypeCode.Double: return r.ReadDouble();
                case TypeCode.Decimal: return r.ReadDecimal();
                case TypeCode.DateTime: return DateTime.FromBinary(r.ReadInt64());
                case TypeCode.String: return r.ReadString();
                default: throw new StorageError(StorageError.ErrorCode.DATABASE_CORRUPTED, "bad type code " + tc);
            }
        }

        // ---- XML export ----

        public static void ExportXml(object root, StreamWriter writer)
        {
            using (XmlWriter x = XmlWriter.Create(writer, new XmlWriterSettings { Indent = true, CloseOutput = false }))
            {
                x.WriteStartElement("database");
                new Serializer().Xml(x, root);
                x.WriteEndElement();
            }
            writer.Flush();
        }

        void Xml(XmlWriter x, object o)
        {
            if (o == null || o is Delegate) { x.WriteElementString("null", ""); return; }
            Type t = o.GetType();
            if (t.IsEnum || Type.GetTypeCode(t) != TypeCode.Object)
            {
                x.WriteStartElement("value"); x.WriteAttributeString("type", t.FullName);
                x.WriteString(o is DateTime ? ((DateTime)o).ToString("o") : Convert.ToString(o, System.Globalization.CultureInfo.InvariantCulture));
                x.WriteEndElement();
                return;
            }
            int id;
            if (!t.IsValueType && ids.TryGetValue(o, out id)) { x.WriteStartElement("ref"); x.WriteAttributeString("id", id.ToString()); x.WriteEndElement(); return; }
            x.WriteStartElement(t.IsArray ? "array" : "object");
            x.WriteAttributeString("type", t.FullName);
            if (!t.IsValueType) { ids[o] = ids.Count; x.WriteAttributeString("id", (ids.Count - 1).ToString()); }
            if (t.IsArray)
                foreach (object e in (Array)o) Xml(x, e);
            else
                foreach (FieldInfo f in Fields(t)) { x.WriteStartElement("field"); x.WriteAttributeString("name", f.Name); Xml(x, f.GetValue(o)); x.WriteEndElement(); }
            var ix = o as GenericIndex;
            if (ix != null)
                foreach (var kv in ix.map) { x.WriteStartElement("entry"); x.WriteAttributeString("key", Convert.ToString(kv.Key)); Xml(x, kv.Value); x.WriteEndElement(); }
            x.WriteEndElement();
        }
    }
}
