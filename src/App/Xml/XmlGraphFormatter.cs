/*
 * Converts an object graph to and from indented XML through the IFormatter interface. Serialize
 * walks the graph recursively with WriteValue, marking each element as null, primitive, reference
 * or object through one shared attribute, and giving each object an id so later occurrences become
 * references. Deserialize works in two passes: ReadNode first turns the whole document into a tree
 * of ObjectNode subclasses, registering every node that has an id in a shared dictionary, and then
 * the root is materialized, with reference nodes resolving through that dictionary. Types travel
 * as full name plus assembly and come back through the Binder. ObjectIdRegistry keeps object-to-id
 * pairs between calls, and every problem is reported through an ErrorCallback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using ResourceStrings = App2.ResourceStrings;
namespace App.Xml
{
    public class XmlGraphFormatter : IFormatter
    {
        /// <summary>
        /// Receives the message for every read or materialize problem. The constructor installs a
        /// handler that throws, so by default the first problem aborts the call; the fallback
        /// returns after each onError call only take effect with a handler that returns.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ErrorCallback errorHandler;
        /// <summary>
        /// Maps objects to string ids and outlives a single call. Serialize reuses ids already
        /// stored here, and Deserialize replaces the registry and fills it with the objects it
        /// creates, so re-serializing a deserialized graph keeps the same ids.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ObjectIdRegistry objectIds;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ISurrogateSelector surrogateSelector;
        /// <summary>
        /// Resolves each "name plus assembly" pair during deserialization; ResolveType is the only
        /// caller shown.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SerializationBinder binder;
        /// <summary>
        /// Passed to GetSerializableMembers on both sides and handed to every OnDeserialized method
        /// that is invoked.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private StreamingContext context;

        public ErrorCallback GetErrorHandler()
        {
            return errorHandler;
        }

        public void SetErrorHandler(ErrorCallback handler)
        {
            errorHandler = handler;
        }

        public ObjectIdRegistry GetObjectIds()
        {
            return objectIds;
        }

        public void SetObjectIds(ObjectIdRegistry registry)
        {
            objectIds = registry;
        }

        public ISurrogateSelector SurrogateSelector
        {
            get
            {
                return surrogateSelector;
            }
            set
            {
                surrogateSelector = value;
            }
        }

        public SerializationBinder Binder
        {
            get
            {
                return binder;
            }
            set
            {
                binder = value;
            }
        }

        public StreamingContext Context
        {
            get
            {
                return context;
            }
            set
            {
                context = value;
            }
        }

        /// <summary>
        /// Sets up invariant number formatting, a context with all streaming states, the
        /// assembly-scanning binder and a throwing error handler.
        /// </summary>
        public XmlGraphFormatter()
        {
            formatProvider = CultureInfo.InvariantCulture;
            Context = new StreamingContext(StreamingContextStates.All);
            Binder = new AssemblyTypeBinder();
            // The throwing delegate is created on first use and cached in the static ThrowHandler
            // field, so all formatter instances share one delegate.
            SetErrorHandler(ErrorThrower.ThrowHandler ?? (ErrorThrower.ThrowHandler = new ErrorCallback(ErrorThrower.Instance.Throw)));
        }

        /// <summary>
        /// Invariant culture used for every number and enum conversion in both directions, so the
        /// XML does not depend on the machine's locale.
        /// </summary>
        private IFormatProvider formatProvider;

        /// <summary>
        /// Writes an outer element, then a wrapper element that carries the root value's attributes
        /// and content. Deserialize reads that wrapper back as the first child of the document
        /// element.
        /// </summary>
        public void Serialize(Stream serializationStream, object graph)
        {
            XmlTextWriter writer = new XmlTextWriter(serializationStream, null);
            writer.Formatting = Formatting.Indented;
            writer.WriteStartDocument();
            writer.WriteStartElement(ResourceStrings.afdc());
            // Tracks the objects already written in this call only. The first occurrence of an
            // object in each call is written in full, even when the registry already holds an id
            // for it.
            Dictionary<object, bool> written = new Dictionary<object, bool>();
            if (GetObjectIds() == null)
            {
                SetObjectIds(new ObjectIdRegistry());
            }
            writer.WriteStartElement(ResourceStrings.akwo());
            WriteValue(writer, graph, written);
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Flush();
        }

        /// <summary>
        /// Writes onto an element the caller has already started. Attributes come first and content
        /// or child elements after, because XmlWriter rejects attributes once content has been
        /// written.
        /// </summary>
        private void WriteValue(XmlWriter writer, object value, Dictionary<object, bool> written)
        {
            if (value == null)
            {
                writer.WriteAttributeString(ResourceStrings.akwp(), ResourceStrings.afbm());
                return;
            }
            Type type = value.GetType();
            Type typeValue = value as Type;
            // Primitives, strings, enums and Type instances are written inline and never
            // registered, so two equal strings are written twice rather than becoming references.
            // For a Type value, the type attribute names the runtime class of the Type object, and
            // the text names the type it describes.
            if (type.IsPrimitive || type == typeof(string) || type.IsEnum || typeValue != null)
            {
                writer.WriteAttributeString(ResourceStrings.akwp(), ResourceStrings.ajhl());
                writer.WriteAttributeString(ResourceStrings.ajis(), type.FullName + ResourceStrings.agqr() + type.Assembly.ToString());
                if (type.IsEnum)
                {
                    // Enums are written as their underlying integer. For example, an int-based
                    // member with value 2 is written as "2", which Enum.Parse accepts when reading
                    // back.
                    writer.WriteString(Convert.ToString(Convert.ChangeType(value, Enum.GetUnderlyingType(type), formatProvider), formatProvider));
                }
                else if (typeValue != null)
                {
                    writer.WriteString(typeValue.FullName + ResourceStrings.agqr() + typeValue.Assembly.ToString());
                }
                else
                {
                    writer.WriteString(Convert.ToString(value, formatProvider));
                }
                return;
            }
            // The dictionary compares keys by Equals and GetHashCode. A second object that is
            // equal to one already written is therefore emitted as a reference to the first.
            // Because an object is marked before its children are written, a cycle back to an
            // ancestor also becomes a reference.
            if (written.ContainsKey(value))
            {
                writer.WriteAttributeString(ResourceStrings.akwp(), ResourceStrings.akwq());
                writer.WriteString(GetObjectIds().GetIdTable()[value]);
                return;
            }
            writer.WriteAttributeString(ResourceStrings.akwp(), ResourceStrings.akwr());
            writer.WriteAttributeString(ResourceStrings.ajis(), type.FullName + ResourceStrings.agqr() + type.Assembly.ToString());
            string id;
            // An id already in the registry is reused, for example one set by an earlier Serialize
            // or Deserialize. Otherwise a new GUID string is stored.
            if (!GetObjectIds().GetIdTable().TryGetValue(value, out id))
            {
                id = GetObjectIds().GetIdTable()[value] = Guid.NewGuid().ToString();
            }
            // Marked before recursing into members or items, so cyclic graphs terminate.
            written[value] = true;
            writer.WriteAttributeString(ResourceStrings.akwq(), id);
            // Arrays take this branch because they implement IList, so their items are written the
            // same way as list items. Enumerating a multi-dimensional array yields its elements
            // with the last index changing fastest, which is the order ArrayNode uses when
            // refilling.
            if (type.IsArray || typeof(IList).IsAssignableFrom(type))
            {
                if (type.IsArray)
                {
                    string dimensions = ResourceStrings.afav();
                    // Calls the array method named by akws with each dimension index and appends
                    // the result plus a separator. ArrayNode later parses each entry as that
                    // dimension's length.
                    for (int dimension = 0; dimension < type.GetArrayRank(); dimension++)
                    {
                        dimensions += type.GetMethod(ResourceStrings.akws()).Invoke(value, new object[]
                        {
                            dimension
                        }) + ResourceStrings.agqr();
                    }
                    // Cuts the last two characters, the separator left after the final entry.
                    if (dimensions.Length > 2)
                    {
                        dimensions = dimensions.Substring(0, dimensions.Length - 2);
                    }
                    writer.WriteAttributeString(ResourceStrings.ajim(), dimensions);
                }
                foreach (object item in (ICollection)value)
                {
                    writer.WriteStartElement(ResourceStrings.akwt());
                    WriteValue(writer, item, written);
                    writer.WriteEndElement();
                }
            }
            else if (typeof(IDictionary).IsAssignableFrom(type))
            {
                // Each entry becomes an item element holding a key child and a value child, and
                // each is written recursively. Keys therefore get references and ids too.
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    writer.WriteStartElement(ResourceStrings.akwt());
                    writer.WriteStartElement(ResourceStrings.akwu());
                    WriteValue(writer, entry.Key, written);
                    writer.WriteEndElement();
                    writer.WriteStartElement(ResourceStrings.ajkr());
                    WriteValue(writer, entry.Value, written);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
            }
            else
            {
                // All other objects are written field by field, one member element per
                // serializable field, carrying the field's name. GetSerializableMembers throws a
                // SerializationException for a type that is not marked serializable.
                MemberInfo[] members = FormatterServices.GetSerializableMembers(value.GetType(), Context);
                object[] data = FormatterServices.GetObjectData(value, members);
                for (int index = 0; index < data.Length; index++)
                {
                    writer.WriteStartElement(ResourceStrings.akwv());
                    writer.WriteAttributeString(ResourceStrings.akww(), members[index].Name);
                    WriteValue(writer, data[index], written);
                    writer.WriteEndElement();
                }
            }
        }

        public static string StripInvalidChars(string text)
        {
            for (int code = 0; code <= 31; code++)
            {
                bool replace = code != 9 && code != 10 && code != 13;
                if (replace)
                {
                    text = text.Replace((char)code, ' ');
                }
            }
            return text;
        }

        /// <summary>
        /// Removes every occurrence of afen, prefixes ahqz if the result still fails
        /// IsValidXmlName, and returns the fixed akwx value if even the prefixed name fails.
        /// </summary>
        public static string MakeValidXmlName(string name)
        {
            name = name.Replace(ResourceStrings.afen(), string.Empty);
            if (!IsValidXmlName(name))
            {
                name = ResourceStrings.ahqz() + name;
            }
            if (!IsValidXmlName(name))
            {
                return ResourceStrings.akwx();
            }
            return name;
        }

        public static bool IsValidXmlName(string name)
        {
            Regex pattern = new Regex(ResourceStrings.akwy());
            // A blank name is rejected even when the pattern matches it. The Regex is built anew
            // on every call.
            return pattern.IsMatch(name) && !TextHelper.IsNullOrBlank(name);
        }

        public object Deserialize(Stream serializationStream)
        {
            // Changes the calling thread's culture and leaves it changed after the method returns.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            XmlDocument document = new XmlDocument();
            // Prevents external resources, such as DTDs, from being fetched while the document
            // loads.
            document.XmlResolver = null;
            document.Load(serializationStream);
            // Filled by TypedNode constructors during ReadNode. Because the whole tree is read
            // before anything is materialized, a reference resolves regardless of which node is
            // materialized first.
            Dictionary<string, ObjectNode> nodesById = new Dictionary<string, ObjectNode>();
            // Relies on the wrapper element being the first child. XmlDocument drops the
            // indentation whitespace by default, so no text node comes before it.
            ObjectNode root = ReadNode(document.DocumentElement.ChildNodes[0], nodesById, GetErrorHandler());
            // A fresh registry, so that the ids recorded during materialization map the newly
            // created objects.
            SetObjectIds(new ObjectIdRegistry());
            object result = root.Materialize(typeof(object), nodesById);
            if (result == null)
            {
                GetErrorHandler().Invoke(ResourceStrings.akwz());
            }
            return result;
        }

        /// <summary>
        /// Dispatches on the kind attribute. For objects, the class is chosen from the resolved
        /// type: arrays are tested before IList because arrays implement it, then lists, then
        /// dictionaries, and everything else is read as a field-by-field object.
        /// </summary>
        private ObjectNode ReadNode(XmlNode element, Dictionary<string, ObjectNode> nodesById, ErrorCallback onError)
        {
            string kind = element.Attributes[ResourceStrings.akwp()].Value;
            if (kind == ResourceStrings.afbm())
            {
                return new NullNode(this);
            }
            if (kind == ResourceStrings.ajhl())
            {
                Type primitiveType = null;
                if (element.Attributes[ResourceStrings.ajis()] != null)
                {
                    primitiveType = ResolveType(element.Attributes[ResourceStrings.ajis()].Value);
                }
                PrimitiveNode primitive = new PrimitiveNode(this);
                // Only the text is kept here. Conversion waits until Materialize knows the
                // requested type.
                primitive.rawValue = element.InnerText;
                primitive.valueType = primitiveType;
                return primitive;
            }
            if (kind == ResourceStrings.akwq())
            {
                return new ReferenceNode(this) { referenceId = element.InnerText };
            }
            if (kind == ResourceStrings.akwr())
            {
                Type objectType = ResolveType(element.Attributes[ResourceStrings.ajis()].Value);
                if (objectType == null)
                {
                    onError(ResourceStrings.akxa() + element.Attributes[ResourceStrings.ajis()].Value + ResourceStrings.afkc());
                    return new NullNode(this);
                }
                if (objectType.IsArray)
                {
                    return new ArrayNode(this, element, nodesById, onError);
                }
                if (typeof(IList).IsAssignableFrom(objectType))
                {
                    return new ListNode(this, element, nodesById, onError);
                }
                if (typeof(IDictionary).IsAssignableFrom(objectType))
                {
                    return new DictionaryNode(this, element, nodesById, onError);
                }
                return new ComplexObjectNode(this, element, nodesById, onError);
            }
            onError(ResourceStrings.akxb() + kind + ResourceStrings.afkc());
            return new NullNode(this);
        }

        /// <summary>
        /// Splits a "name, separator, assembly" string and binds it. A generic name is split at its
        /// first '[' and last ']': the definition name comes before the first '[', and the assembly
        /// comes from the text starting three characters after the last ']', cut at the next
        /// separator.
        /// </summary>
        private Type ResolveType(string typeName)
        {
            if (typeName.Contains(ResourceStrings.agfe()))
            {
                int lastBracket = typeName.LastIndexOf(']');
                string genericName = typeName.Substring(0, lastBracket + 1);
                string assemblyName = typeName.Substring(lastBracket + 3);
                assemblyName = assemblyName.Split(new string[]
                {
                    ResourceStrings.agqr()
                }, StringSplitOptions.None)[0];
                int firstBracket = typeName.IndexOf('[');
                genericName = genericName.Substring(0, firstBracket);
                Type genericDefinition = Binder.BindToType(assemblyName, genericName);
                // The argument list lies between the outer brackets, and each argument is itself
                // bracketed. depth starts at 1 for the first argument's '['. When depth returns to
                // 0, the text between start and that ']' is resolved recursively; start then jumps
                // three characters, past the two characters that separate arguments and the next
                // '['. For example, "[X]" followed by two characters and "[Y]" yields X and Y.
                string argumentList = typeName.Substring(firstBracket + 1, lastBracket - firstBracket - 1);
                List<Type> arguments = new List<Type>();
                int depth = 1;
                int start = 1;
                for (int position = 1; position < argumentList.Length; position++)
                {
                    if (argumentList[position] == '[')
                    {
                        depth++;
                    }
                    if (argumentList[position] == ']')
                    {
                        depth--;
                        if (depth == 0)
                        {
                            arguments.Add(ResolveType(argumentList.Substring(start, position - start)));
                            start = position + 3;
                        }
                    }
                }
                return genericDefinition.MakeGenericType(arguments.ToArray());
            }
            // Only the piece after the first separator is passed on as the assembly name.
            // AssemblyTypeBinder matches it as a prefix.
            string[] parts = typeName.Split(new string[]
            {
                ResourceStrings.agqr()
            }, StringSplitOptions.None);
            string simpleName = parts[0];
            string assembly = parts[1];
            return Binder.BindToType(assembly, simpleName);
        }

        /// <summary>
        /// Returns the type arguments of the first interface that closes genericInterface.
        /// Otherwise returns count copies of object. For example, List&lt;int&gt; with
        /// IList&lt;&gt; gives [int], and ArrayList gives [object].
        /// </summary>
        private static Type[] GetGenericInterfaceArguments(Type type, Type genericInterface, int count)
        {
            foreach (Type candidate in type.GetInterfaces())
            {
                if (candidate.IsGenericType && candidate.GetGenericTypeDefinition() == genericInterface)
                {
                    return candidate.GetGenericArguments();
                }
            }
            Type[] fallback = new Type[count];
            for (int index = 0; index < count; index++)
            {
                fallback[index] = typeof(object);
            }
            return fallback;
        }

        private abstract class ObjectNode
        {
            protected XmlGraphFormatter owner;

            protected ObjectNode(XmlGraphFormatter formatter)
            {
                owner = formatter;
            }

            /// <summary>
            /// The base returns null, which is all that NullNode needs.
            /// </summary>
            public virtual object Materialize(Type targetType, Dictionary<string, ObjectNode> nodesById)
            {
                return null;
            }
        }

        private class NullNode : ObjectNode
        {
            public NullNode(XmlGraphFormatter formatter) : base(formatter)
            {
            }
        }

        private class PrimitiveNode : ObjectNode
        {
            public string rawValue;
            public Type valueType;

            public PrimitiveNode(XmlGraphFormatter formatter) : base(formatter)
            {
            }

            /// <summary>
            /// Uses the written type if the requested type accepts it, otherwise the requested
            /// type. For example, a value written as Int32 and read into a long field is converted
            /// to long, while a value read as object stays Int32. If the type attribute was
            /// missing, valueType is null, IsAssignableFrom(null) returns false, and the requested
            /// type is used.
            /// </summary>
            public override object Materialize(Type targetType, Dictionary<string, ObjectNode> nodesById)
            {
                Type type = valueType;
                if (!targetType.IsAssignableFrom(type))
                {
                    type = targetType;
                }
                if (type.IsEnum)
                {
                    return Enum.Parse(type, rawValue);
                }
                // A written Type value carries the runtime class of Type, which passes this test.
                // Its text is the described type's name, so it is resolved again.
                if (typeof(Type).IsAssignableFrom(type))
                {
                    return owner.ResolveType(rawValue);
                }
                if (type.IsPrimitive || type == typeof(string) || type.IsEnum)
                {
                    return Convert.ChangeType(rawValue, type, owner.formatProvider);
                }
                // Any other type is built from a public constructor taking one string. If there is
                // none, the error is reported and null is returned.
                ConstructorInfo stringConstructor = type.GetConstructor(new Type[]
                {
                    typeof(string)
                });
                if (stringConstructor != null)
                {
                    return stringConstructor.Invoke(new object[]
                    {
                        rawValue
                    });
                }
                owner.GetErrorHandler()(ResourceStrings.aplc() + rawValue + ResourceStrings.apld() + targetType + ResourceStrings.afkc());
                return null;
            }
        }

        private class ReferenceNode : ObjectNode
        {
            public string referenceId;

            public ReferenceNode(XmlGraphFormatter formatter) : base(formatter)
            {
            }

            /// <summary>
            /// Looks up the node that owns the id and materializes it with this reference's
            /// requested type. Typed nodes cache what they create, so every reference to the same
            /// id yields the same instance.
            /// </summary>
            public override object Materialize(Type targetType, Dictionary<string, ObjectNode> nodesById)
            {
                ObjectNode target;
                if (!nodesById.TryGetValue(referenceId, out target))
                {
                    owner.GetErrorHandler()(ResourceStrings.aple() + referenceId + ResourceStrings.afkc());
                    return null;
                }
                return target.Materialize(targetType, nodesById);
            }
        }

        private class TypedNode : ObjectNode
        {
            protected Type declaredType;
            protected string objectId;

            /// <summary>
            /// Registers the node under its id during construction. A repeated id makes
            /// Dictionary.Add throw. The type is resolved again from the same attribute ReadNode
            /// used.
            /// </summary>
            protected TypedNode(XmlGraphFormatter formatter, XmlNode element, Dictionary<string, ObjectNode> nodesById, ErrorCallback onError) : base(formatter)
            {
                XmlAttribute idAttribute = element.Attributes[ResourceStrings.akwq()];
                if (idAttribute != null)
                {
                    objectId = element.Attributes[ResourceStrings.akwq()].Value;
                    nodesById.Add(objectId, this);
                }
                declaredType = formatter.ResolveType(element.Attributes[ResourceStrings.ajis()].Value);
                if (declaredType == null)
                {
                    onError(ResourceStrings.aplf() + element.Attributes[ResourceStrings.ajis()].Value + ResourceStrings.afbn());
                }
            }
        }

        private class ComplexObjectNode : TypedNode
        {
            private object instance;
            protected Dictionary<string, ObjectNode> memberNodes = new Dictionary<string, ObjectNode>();

            public ComplexObjectNode(XmlGraphFormatter formatter, XmlNode element, Dictionary<string, ObjectNode> nodesById, ErrorCallback onError) : base(formatter, element, nodesById, onError)
            {
                // Only member children are kept, keyed by the written field name. A repeated name
                // makes Add throw.
                foreach (XmlNode child in element.ChildNodes)
                {
                    if (child.Name == ResourceStrings.akwv())
                    {
                        memberNodes.Add(child.Attributes[ResourceStrings.akww()].Value, formatter.ReadNode(child, nodesById, onError));
                    }
                }
            }

            /// <summary>
            /// Creates the object once and returns the cached instance afterwards; targetType is
            /// not consulted. A public parameterless constructor is run when one exists. Otherwise
            /// the object is created without running any constructor. The instance is stored before
            /// its fields are filled, so a reference cycle back to it receives this same, partly
            /// filled object.
            /// </summary>
            public override object Materialize(Type targetType, Dictionary<string, ObjectNode> nodesById)
            {
                if (instance == null && declaredType != null)
                {
                    if (declaredType.GetConstructor(new Type[0]) != null)
                    {
                        instance = Activator.CreateInstance(declaredType);
                    }
                    else
                    {
                        instance = FormatterServices.GetUninitializedObject(declaredType);
                    }
                    MemberInfo[] members = FormatterServices.GetSerializableMembers(instance.GetType(), owner.Context);
                    object[] values = new object[members.Length];
                    for (int index = 0; index < members.Length; index++)
                    {
                        // The cast holds because GetSerializableMembers returns fields.
                        FieldInfo field = (FieldInfo)members[index];
                        ObjectNode memberNode = null;
                        // When the exact name is missing, the first written name that ends with
                        // the field's name is used. If the field's name contains agfu, the part
                        // from its first '<' onward is matched instead. This lets a name with an
                        // extra prefix still match. With several candidates, the dictionary's
                        // enumeration order decides which one is used.
                        if (!memberNodes.TryGetValue(field.Name, out memberNode))
                        {
                            string suffix = field.Name;
                            if (suffix.Contains(ResourceStrings.agfu()))
                            {
                                suffix = field.Name.Substring(field.Name.IndexOf('<'));
                            }
                            foreach (KeyValuePair<string, ObjectNode> pair in memberNodes)
                            {
                                if (pair.Key.EndsWith(suffix))
                                {
                                    memberNode = pair.Value;
                                    break;
                                }
                            }
                        }
                        if (memberNode != null)
                        {
                            values[index] = memberNode.Materialize(field.FieldType, nodesById);
                        }
                    }
                    FormatterServices.PopulateObjectMembers(instance, members, values);
                    if (!string.IsNullOrEmpty(objectId))
                    {
                        // Records the new object under its written id, so serializing it again
                        // reuses that id.
                        owner.GetObjectIds().GetIdTable()[instance] = objectId;
                    }
                    // Only non-public instance methods are searched. Each one marked
                    // OnDeserialized, including through inheritance, is invoked once after the
                    // fields are set.
                    MethodInfo[] methods = declaredType.GetMethods(BindingFlags.Instance | BindingFlags.NonPublic);
                    foreach (MethodInfo method in methods)
                    {
                        object[] attributes = method.GetCustomAttributes(typeof(OnDeserializedAttribute), true);
                        if (attributes.Length != 0)
                        {
                            method.Invoke(instance, new object[]
                            {
                                owner.Context
                            });
                        }
                    }
                }
                return instance;
            }
        }

        private class ArrayNode : TypedNode
        {
            protected object[] dimensionLengths;
            private object array;
            protected List<ObjectNode> itemNodes = new List<ObjectNode>();

            public ArrayNode(XmlGraphFormatter formatter, XmlNode element, Dictionary<string, ObjectNode> nodesById, ErrorCallback onError) : base(formatter, element, nodesById, onError)
            {
                // Lengths are split on the same separator the writer used. int.Parse throws on an
                // entry that is not an integer.
                string dimensions = element.Attributes[ResourceStrings.ajim()].Value;
                string[] parts = dimensions.Split(new string[]
                {
                    ResourceStrings.agqr()
                }, StringSplitOptions.None);
                dimensionLengths = new object[parts.Length];
                for (int index = 0; index < dimensionLengths.Length; index++)
                {
                    dimensionLengths[index] = int.Parse(parts[index], formatter.formatProvider);
                }
                foreach (XmlNode child in element.ChildNodes)
                {
                    if (child.Name == ResourceStrings.akwt())
                    {
                        itemNodes.Add(formatter.ReadNode(child, nodesById, onError));
                    }
                }
            }

            /// <summary>
            /// Built only when the requested type accepts the declared array type. Otherwise an
            /// array of the requested type is created with every length zero, and the items are
            /// dropped. The array is stored before its items are materialized, so references back
            /// to it resolve to the same array.
            /// </summary>
            public override object Materialize(Type targetType, Dictionary<string, ObjectNode> nodesById)
            {
                if (array == null)
                {
                    if (targetType.IsAssignableFrom(declaredType))
                    {
                        array = Activator.CreateInstance(declaredType, dimensionLengths);
                        Type elementType = declaredType.GetElementType();
                        // Looks up the array method named by apvo that takes a value and an int[]
                        // of indices, and calls it to place each item.
                        MethodInfo setValue = declaredType.GetMethod(ResourceStrings.apvo(), new Type[]
                        {
                            typeof(object),
                            typeof(int[])
                        });
                        int[] indices = new int[dimensionLengths.Length];
                        foreach (ObjectNode itemNode in itemNodes)
                        {
                            object item = itemNode.Materialize(elementType, nodesById);
                            setValue.Invoke(array, new object[]
                            {
                                item,
                                indices
                            });
                            // Advances the indices like an odometer, with the last dimension
                            // fastest. For a 2x3 array the order is [0,0], [0,1], [0,2], [1,0],
                            // and so on. After the last item the indices wrap back to [0,0].
                            for (int dimension = indices.Length - 1; dimension >= 0; dimension--)
                            {
                                indices[dimension]++;
                                if (indices[dimension] < (int)dimensionLengths[dimension])
                                {
                                    break;
                                }
                                indices[dimension] = 0;
                            }
                        }
                    }
                    else
                    {
                        object[] emptyLengths = new object[dimensionLengths.Length];
                        for (int index = 0; index < emptyLengths.Length; index++)
                        {
                            emptyLengths[index] = 0;
                        }
                        array = Activator.CreateInstance(targetType, emptyLengths);
                    }
                    if (!string.IsNullOrEmpty(objectId))
                    {
                        owner.GetObjectIds().GetIdTable()[array] = objectId;
                    }
                }
                return array;
            }
        }

        private class ListNode : TypedNode
        {
            private object list;
            protected List<ObjectNode> listItemNodes = new List<ObjectNode>();

            public ListNode(XmlGraphFormatter formatter, XmlNode element, Dictionary<string, ObjectNode> nodesById, ErrorCallback onError) : base(formatter, element, nodesById, onError)
            {
                foreach (XmlNode child in element.ChildNodes)
                {
                    if (child.Name == ResourceStrings.akwt())
                    {
                        listItemNodes.Add(formatter.ReadNode(child, nodesById, onError));
                    }
                }
            }

            public override object Materialize(Type targetType, Dictionary<string, ObjectNode> nodesById)
            {
                if (list == null)
                {
                    // Built with the declared type's parameterless constructor when the requested
                    // type accepts it. The item type comes from IList<T>, or is object for a
                    // non-generic list. Otherwise an empty instance of the requested type is
                    // created. The list is stored before its items are materialized, so cycles
                    // resolve to it.
                    if (targetType.IsAssignableFrom(declaredType))
                    {
                        list = Activator.CreateInstance(declaredType);
                        Type itemType = GetGenericInterfaceArguments(list.GetType(), typeof(IList<>), 1)[0];
                        foreach (ObjectNode itemNode in listItemNodes)
                        {
                            object item = itemNode.Materialize(itemType, nodesById);
                            ((IList)list).Add(item);
                        }
                    }
                    else
                    {
                        list = Activator.CreateInstance(targetType);
                    }
                    if (!string.IsNullOrEmpty(objectId))
                    {
                        owner.GetObjectIds().GetIdTable()[list] = objectId;
                    }
                }
                return list;
            }
        }

        private class DictionaryNode : TypedNode
        {
            private object dictionary;
            protected List<KeyValuePair<ObjectNode, ObjectNode>> entryNodes = new List<KeyValuePair<ObjectNode, ObjectNode>>();

            public DictionaryNode(XmlGraphFormatter formatter, XmlNode element, Dictionary<string, ObjectNode> nodesById, ErrorCallback onError) : base(formatter, element, nodesById, onError)
            {
                // Only item children count. A key or value child that is missing leaves that side
                // of the pair null.
                foreach (XmlNode child in element.ChildNodes)
                {
                    if (child.Name != ResourceStrings.akwt())
                    {
                        continue;
                    }
                    ObjectNode keyNode = null;
                    ObjectNode valueNode = null;
                    foreach (XmlNode part in child.ChildNodes)
                    {
                        if (part.Name == ResourceStrings.akwu())
                        {
                            keyNode = formatter.ReadNode(part, nodesById, onError);
                        }
                        if (part.Name == ResourceStrings.ajkr())
                        {
                            valueNode = formatter.ReadNode(part, nodesById, onError);
                        }
                    }
                    entryNodes.Add(new KeyValuePair<ObjectNode, ObjectNode>(keyNode, valueNode));
                }
            }

            /// <summary>
            /// The dictionary type is chosen as in PrimitiveNode. Entries are copied when the
            /// declared and requested types are the same, or when each of the created dictionary's
            /// key and value types either accepts the declared argument or has a string
            /// constructor. For example, a dictionary declared as Dictionary&lt;string,int&gt; read
            /// into Dictionary&lt;object,object&gt; is compatible, because object accepts both
            /// string and int. Otherwise the result stays empty.
            /// </summary>
            public override object Materialize(Type targetType, Dictionary<string, ObjectNode> nodesById)
            {
                if (dictionary == null)
                {
                    Type type = declaredType;
                    if (!targetType.IsAssignableFrom(type))
                    {
                        type = targetType;
                    }
                    dictionary = Activator.CreateInstance(type);
                    // Non-generic dictionaries such as Hashtable fall back to object for both
                    // arguments.
                    Type[] dictionaryArguments = GetGenericInterfaceArguments(dictionary.GetType(), typeof(IDictionary<,>), 2);
                    Type[] declaredArguments = GetGenericInterfaceArguments(declaredType, typeof(IDictionary<,>), 2);
                    Type keyType = dictionaryArguments[0];
                    Type valueType = dictionaryArguments[1];
                    bool compatible = declaredType == targetType || ((keyType.IsAssignableFrom(declaredArguments[0]) || keyType.GetConstructor(new Type[]
                    {
                        typeof(string)
                    }) != null) && (valueType.IsAssignableFrom(declaredArguments[1]) || valueType.GetConstructor(new Type[]
                    {
                        typeof(string)
                    }) != null));
                    if (compatible)
                    {
                        foreach (KeyValuePair<ObjectNode, ObjectNode> entry in entryNodes)
                        {
                            object key = entry.Key.Materialize(keyType, nodesById);
                            object value = entry.Value.Materialize(valueType, nodesById);
                            ((IDictionary)dictionary).Add(key, value);
                        }
                    }
                    if (!string.IsNullOrEmpty(objectId))
                    {
                        owner.GetObjectIds().GetIdTable()[dictionary] = objectId;
                    }
                }
                return dictionary;
            }
        }

        [Serializable]
        private sealed class ErrorThrower
        {
            public static ErrorCallback ThrowHandler;
            public static readonly ErrorThrower Instance = new ErrorThrower();

            public ErrorThrower()
            {
            }

            /// <summary>
            /// Raises a plain Exception carrying the message, so the default handler never returns
            /// to its caller.
            /// </summary>
            internal void Throw(string message)
            {
                throw new Exception(message);
            }
        }

        public delegate void ErrorCallback(string message);
    }

    public class AssemblyTypeBinder : SerializationBinder
    {
        /// <summary>
        /// Searches every loaded assembly for the type name. It returns the first assembly whose
        /// full name starts with assemblyName and defines the type. Failing that, it returns the
        /// match from the last assembly that defines it, or null if none does. Because this is a
        /// prefix test, a name "Foo" also matches an assembly named "Foo.Bar".
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            Type fallback = null;
            foreach (Assembly assembly in assemblies)
            {
                Type candidate = assembly.GetType(typeName);
                if (assembly.FullName.StartsWith(assemblyName) && candidate != null)
                {
                    return candidate;
                }
                if (candidate != null)
                {
                    fallback = candidate;
                }
            }
            return fallback;
        }
    }

    /// <summary>
    /// Holds the object-to-id table behind the formatter's id registry. Keys are compared with
    /// Equals and GetHashCode, so equal objects share one entry.
    /// </summary>
    public sealed class ObjectIdRegistry
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Dictionary<object, string> idTable;

        public Dictionary<object, string> GetIdTable()
        {
            return idTable;
        }

        private void SetIdTable(Dictionary<object, string> table)
        {
            idTable = table;
        }

        public ObjectIdRegistry()
        {
            SetIdTable(new Dictionary<object, string>());
        }
    }
}
