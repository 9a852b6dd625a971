/*
 * Defines Protocol Buffers message classes for a property tree and three two-field value records.
 * A PropertyNode holds at most one of a PropertyMap, a PropertyList or a KVariant, and a
 * PropertyList holds repeated PropertyNodes, so lists can nest to any depth. ComplexFloat,
 * ComplexDouble and ChronoData each carry two scalar fields. Every class follows one pattern: a
 * shared static parser, a descriptor looked up by index, a copy constructor behind Clone, value
 * equality, a WriteTo/CalculateSize pair that must agree byte for byte, and MergeFrom from either
 * a message or a stream. Fields the class does not recognise are kept in _unknownFields and
 * written back out unchanged.
 */
using System;
namespace Keysight.CdmProtobuf
{
    /// <summary>
    /// Message whose three fields form a one-of: a single object slot, type_, holds whichever of
    /// the map, list or value was set last, and typeCase_ records which one it is, so setting one
    /// field discards the others.
    /// </summary>
    public sealed class PropertyNode : Google.Protobuf.IMessage<PropertyNode>, Google.Protobuf.IMessage, System.IEquatable<PropertyNode>, Google.Protobuf.IDeepCloneable<PropertyNode>
    {
        /// <summary>
        /// Parsing entry point shared by all callers; the factory lambda gives each parse a fresh
        /// empty node to merge the input into.
        /// </summary>
        private static readonly Google.Protobuf.MessageParser<PropertyNode> _parser = new Google.Protobuf.MessageParser<PropertyNode>(() => new PropertyNode());
        private Google.Protobuf.UnknownFieldSet _unknownFields;
        public const int MapTypeFieldNumber = 1;
        public const int ListTypeFieldNumber = 2;
        public const int ValueTypeFieldNumber = 3;
        /// <summary>
        /// Holds the active one-of member, or null when typeCase_ is None; the getters cast it only
        /// after checking typeCase_, so the cast cannot fail.
        /// </summary>
        private object type_;
        /// <summary>
        /// Starts at None, so a new node reports no active member and serialises to zero bytes
        /// unless unknown fields are present.
        /// </summary>
        private TypeOneofCase typeCase_ = TypeOneofCase.None;

        [System.Diagnostics.DebuggerNonUserCode]
        public static Google.Protobuf.MessageParser<PropertyNode> Parser { get { return _parser; } }

        [System.Diagnostics.DebuggerNonUserCode]
        public static Google.Protobuf.Reflection.MessageDescriptor Descriptor { get { return CdmReflection.Descriptor.MessageTypes[2]; } }

        [System.Diagnostics.DebuggerNonUserCode]
        Google.Protobuf.Reflection.MessageDescriptor Google.Protobuf.IMessage.Descriptor { get { return Descriptor; } }

        [System.Diagnostics.DebuggerNonUserCode]
        public PropertyNode()
        {
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public PropertyNode(PropertyNode other) : this()
        {
            switch (other.TypeCase)
            {
                case TypeOneofCase.MapType:
                    MapType = other.MapType.Clone();
                    break;
                case TypeOneofCase.ListType:
                    ListType = other.ListType.Clone();
                    break;
                case TypeOneofCase.ValueType:
                    ValueType = other.ValueType.Clone();
                    break;
            }
            // The unknown-field set is cloned as well, so later merges into the copy do not reach
            // back into the source.
            _unknownFields = Google.Protobuf.UnknownFieldSet.Clone(other._unknownFields);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public PropertyNode Clone()
        {
            return new PropertyNode(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public PropertyMap MapType
        {
            // Returns null both when nothing is set and when another member is active, so callers
            // cannot tell those two states apart from this getter alone; use TypeCase for that.
            get { return typeCase_ == TypeOneofCase.MapType ? (PropertyMap)type_ : null; }
            set
            {
                type_ = value;
                // Assigning null clears the whole one-of, even if a different member was active:
                // with ListType set, MapType = null leaves type_ null and the case None.
                typeCase_ = value == null ? TypeOneofCase.None : TypeOneofCase.MapType;
            }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public PropertyList ListType
        {
            get { return typeCase_ == TypeOneofCase.ListType ? (PropertyList)type_ : null; }
            set
            {
                type_ = value;
                typeCase_ = value == null ? TypeOneofCase.None : TypeOneofCase.ListType;
            }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public KVariant ValueType
        {
            get { return typeCase_ == TypeOneofCase.ValueType ? (KVariant)type_ : null; }
            set
            {
                type_ = value;
                typeCase_ = value == null ? TypeOneofCase.None : TypeOneofCase.ValueType;
            }
        }

        /// <summary>
        /// Each value equals the field number of the member it names (MapType = 1 matches
        /// MapTypeFieldNumber), and None = 0 means no member is set.
        /// </summary>
        public enum TypeOneofCase
        {
            None = 0,
            MapType = 1,
            ListType = 2,
            ValueType = 3,
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public TypeOneofCase TypeCase { get { return typeCase_; } }

        [System.Diagnostics.DebuggerNonUserCode]
        public void ClearType()
        {
            // Resets both halves of the one-of together so the discriminator never points at a
            // stale object.
            typeCase_ = TypeOneofCase.None;
            type_ = null;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public override bool Equals(object other)
        {
            // A non-PropertyNode argument becomes null through the as-cast and so compares
            // unequal.
            return Equals(other as PropertyNode);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public bool Equals(PropertyNode other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            if (ReferenceEquals(other, this))
            {
                return true;
            }
            // Because inactive getters return null, a node holding a map and one holding a list
            // fail here on the MapType comparison; the TypeCase check below separates nodes whose
            // members are all null.
            if (!object.Equals(MapType, other.MapType)) return false;
            if (!object.Equals(ListType, other.ListType)) return false;
            if (!object.Equals(ValueType, other.ValueType)) return false;
            if (TypeCase != other.TypeCase) return false;
            return object.Equals(_unknownFields, other._unknownFields);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public override int GetHashCode()
        {
            // Starts at 1 and XORs in only the active member plus the case number; an empty node
            // with no unknown fields hashes to 1 ^ 0 = 1.
            int hash = 1;
            if (typeCase_ == TypeOneofCase.MapType) hash ^= MapType.GetHashCode();
            if (typeCase_ == TypeOneofCase.ListType) hash ^= ListType.GetHashCode();
            if (typeCase_ == TypeOneofCase.ValueType) hash ^= ValueType.GetHashCode();
            hash ^= (int)typeCase_;
            if (_unknownFields != null)
            {
                hash ^= _unknownFields.GetHashCode();
            }
            return hash;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public override string ToString()
        {
            // Produces JSON text for logging and debugging, not the binary form that WriteTo
            // emits.
            return Google.Protobuf.JsonFormatter.ToDiagnosticString(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public void WriteTo(Google.Protobuf.CodedOutputStream output)
        {
            // Tags 10, 18 and 26 are (field number << 3) | 2, the length-delimited wire type, for
            // fields 1, 2 and 3; only the active member is written, so at most one is ever
            // emitted.
            if (typeCase_ == TypeOneofCase.MapType)
            {
                output.WriteRawTag(10);
                output.WriteMessage(MapType);
            }
            if (typeCase_ == TypeOneofCase.ListType)
            {
                output.WriteRawTag(18);
                output.WriteMessage(ListType);
            }
            if (typeCase_ == TypeOneofCase.ValueType)
            {
                output.WriteRawTag(26);
                output.WriteMessage(ValueType);
            }
            // Unknown fields go last, after the known member, so data from newer senders survives
            // a read-write round trip.
            if (_unknownFields != null)
            {
                _unknownFields.WriteTo(output);
            }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public int CalculateSize()
        {
            int size = 0;
            if (typeCase_ == TypeOneofCase.MapType)
            {
                // One byte covers the tag because every tag here is below 128 and fits in a single
                // varint byte; ComputeMessageSize adds the length prefix and the nested message's
                // own size.
                size += 1 + Google.Protobuf.CodedOutputStream.ComputeMessageSize(MapType);
            }
            if (typeCase_ == TypeOneofCase.ListType)
            {
                size += 1 + Google.Protobuf.CodedOutputStream.ComputeMessageSize(ListType);
            }
            if (typeCase_ == TypeOneofCase.ValueType)
            {
                size += 1 + Google.Protobuf.CodedOutputStream.ComputeMessageSize(ValueType);
            }
            if (_unknownFields != null)
            {
                size += _unknownFields.CalculateSize();
            }
            return size;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public void MergeFrom(PropertyNode other)
        {
            // Merging from null is a no-op rather than an error.
            if (other == null)
            {
                return;
            }
            // When the source has no active member, only its unknown fields are merged and this
            // node's one-of is left as it was.
            switch (other.TypeCase)
            {
                case TypeOneofCase.MapType:
                    // The getter returns null whenever this node is on a different case, so a
                    // fresh member is created and assigned, replacing the old member rather than
                    // combining with it.
                    if (MapType == null)
                    {
                        MapType = new PropertyMap();
                    }
                    // Delegates to the member type's own merge, so two nodes that both hold a map
                    // end up with one combined map.
                    MapType.MergeFrom(other.MapType);
                    break;
                case TypeOneofCase.ListType:
                    if (ListType == null)
                    {
                        ListType = new PropertyList();
                    }
                    ListType.MergeFrom(other.ListType);
                    break;
                case TypeOneofCase.ValueType:
                    if (ValueType == null)
                    {
                        ValueType = new KVariant();
                    }
                    ValueType.MergeFrom(other.ValueType);
                    break;
            }
            // Unknown fields are combined with the source's, not replaced by them.
            _unknownFields = Google.Protobuf.UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public void MergeFrom(Google.Protobuf.CodedInputStream input)
        {
            uint tag;
            // ReadTag returns 0 at the end of the input or of the current nested message's limit,
            // which ends the loop.
            while ((tag = input.ReadTag()) != 0)
            {
                switch (tag)
                {
                    case 10:
                        {
                            PropertyMap subBuilder = new PropertyMap();
                            // A repeated occurrence of the same field merges into the existing
                            // member, as protobuf requires; the earlier content is copied into
                            // subBuilder before the new bytes are read on top.
                            if (typeCase_ == TypeOneofCase.MapType)
                            {
                                subBuilder.MergeFrom(MapType);
                            }
                            input.ReadMessage(subBuilder);
                            // Assigning through the setter also switches the case, so when field 2
                            // and then field 1 arrive, the list is dropped and the map read last
                            // wins.
                            MapType = subBuilder;
                            break;
                        }
                    case 18:
                        {
                            PropertyList subBuilder = new PropertyList();
                            if (typeCase_ == TypeOneofCase.ListType)
                            {
                                subBuilder.MergeFrom(ListType);
                            }
                            input.ReadMessage(subBuilder);
                            ListType = subBuilder;
                            break;
                        }
                    case 26:
                        {
                            KVariant subBuilder = new KVariant();
                            if (typeCase_ == TypeOneofCase.ValueType)
                            {
                                subBuilder.MergeFrom(ValueType);
                            }
                            input.ReadMessage(subBuilder);
                            ValueType = subBuilder;
                            break;
                        }
                    default:
                        // Any other tag, including a known field number sent with an unexpected
                        // wire type, is stored as an unknown field instead of failing the parse.
                        _unknownFields = Google.Protobuf.UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Message wrapping one repeated field of PropertyNode entries; because each entry may itself
    /// hold a list, this and PropertyNode together form a recursive tree.
    /// </summary>
    public sealed class PropertyList : Google.Protobuf.IMessage<PropertyList>, Google.Protobuf.IMessage, System.IEquatable<PropertyList>, Google.Protobuf.IDeepCloneable<PropertyList>
    {
        private static readonly Google.Protobuf.MessageParser<PropertyList> _parser = new Google.Protobuf.MessageParser<PropertyList>(() => new PropertyList());
        private Google.Protobuf.UnknownFieldSet _unknownFields;
        public const int ListDataFieldNumber = 1;
        /// <summary>
        /// Tag 10 is field 1 with the length-delimited wire type; the same codec is used to write,
        /// size and read the entries, which keeps the three consistent.
        /// </summary>
        private static readonly Google.Protobuf.FieldCodec<PropertyNode> _repeated_listData_codec = Google.Protobuf.FieldCodec.ForMessage(10, PropertyNode.Parser);
        /// <summary>
        /// Readonly, and exposed only through a getter, so callers change the contents in place and
        /// never swap the collection itself.
        /// </summary>
        private readonly Google.Protobuf.Collections.RepeatedField<PropertyNode> listData_ = new Google.Protobuf.Collections.RepeatedField<PropertyNode>();

        [System.Diagnostics.DebuggerNonUserCode]
        public static Google.Protobuf.MessageParser<PropertyList> Parser { get { return _parser; } }

        [System.Diagnostics.DebuggerNonUserCode]
        public static Google.Protobuf.Reflection.MessageDescriptor Descriptor { get { return CdmReflection.Descriptor.MessageTypes[3]; } }

        [System.Diagnostics.DebuggerNonUserCode]
        Google.Protobuf.Reflection.MessageDescriptor Google.Protobuf.IMessage.Descriptor { get { return Descriptor; } }

        [System.Diagnostics.DebuggerNonUserCode]
        public PropertyList()
        {
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public PropertyList(PropertyList other) : this()
        {
            // Replaces the empty list made by the field initialiser with a copy of the source's
            // list, so the two objects never share one collection instance.
            listData_ = other.listData_.Clone();
            _unknownFields = Google.Protobuf.UnknownFieldSet.Clone(other._unknownFields);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public PropertyList Clone()
        {
            return new PropertyList(this);
        }

        /// <summary>
        /// Returns the live collection; adding to it changes this message directly.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public Google.Protobuf.Collections.RepeatedField<PropertyNode> ListData { get { return listData_; } }

        [System.Diagnostics.DebuggerNonUserCode]
        public override bool Equals(object other)
        {
            return Equals(other as PropertyList);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public bool Equals(PropertyList other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            if (ReferenceEquals(other, this))
            {
                return true;
            }
            // RepeatedField equality compares the entries in order, so the same nodes in a
            // different order are unequal.
            if (!listData_.Equals(other.listData_)) return false;
            return object.Equals(_unknownFields, other._unknownFields);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public override int GetHashCode()
        {
            int hash = 1;
            hash ^= listData_.GetHashCode();
            if (_unknownFields != null)
            {
                hash ^= _unknownFields.GetHashCode();
            }
            return hash;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public override string ToString()
        {
            return Google.Protobuf.JsonFormatter.ToDiagnosticString(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public void WriteTo(Google.Protobuf.CodedOutputStream output)
        {
            // An empty list writes nothing at all, and CalculateSize then returns 0 unless unknown
            // fields exist.
            listData_.WriteTo(output, _repeated_listData_codec);
            if (_unknownFields != null)
            {
                _unknownFields.WriteTo(output);
            }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public int CalculateSize()
        {
            int size = 0;
            size += listData_.CalculateSize(_repeated_listData_codec);
            if (_unknownFields != null)
            {
                size += _unknownFields.CalculateSize();
            }
            return size;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public void MergeFrom(PropertyList other)
        {
            if (other == null)
            {
                return;
            }
            // Merging appends the source's entries after this list's own rather than merging them
            // position by position: lists of 2 and 3 nodes give 5.
            listData_.Add(other.listData_);
            _unknownFields = Google.Protobuf.UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public void MergeFrom(Google.Protobuf.CodedInputStream input)
        {
            uint tag;
            while ((tag = input.ReadTag()) != 0)
            {
                switch (tag)
                {
                    case 10:
                        // Reads the length-delimited PropertyNode at this tag through the codec's
                        // parser and appends it, so entries keep the order in which they appear on
                        // the wire.
                        listData_.AddEntriesFrom(input, _repeated_listData_codec);
                        break;
                    default:
                        _unknownFields = Google.Protobuf.UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Message with two float fields; like the other scalar messages here, a field equal to zero
    /// counts as unset and is neither written nor merged.
    /// </summary>
    public sealed class ComplexFloat : Google.Protobuf.IMessage<ComplexFloat>, Google.Protobuf.IMessage, System.IEquatable<ComplexFloat>, Google.Protobuf.IDeepCloneable<ComplexFloat>
    {
        private static readonly Google.Protobuf.MessageParser<ComplexFloat> _parser = new Google.Protobuf.MessageParser<ComplexFloat>(() => new ComplexFloat());
        private Google.Protobuf.UnknownFieldSet _unknownFields;
        public const int ReContentFieldNumber = 1;
        private float reContent_;
        public const int ImContentFieldNumber = 2;
        private float imContent_;

        [System.Diagnostics.DebuggerNonUserCode]
        public static Google.Protobuf.MessageParser<ComplexFloat> Parser { get { return _parser; } }

        [System.Diagnostics.DebuggerNonUserCode]
        public static Google.Protobuf.Reflection.MessageDescriptor Descriptor { get { return CdmReflection.Descriptor.MessageTypes[4]; } }

        [System.Diagnostics.DebuggerNonUserCode]
        Google.Protobuf.Reflection.MessageDescriptor Google.Protobuf.IMessage.Descriptor { get { return Descriptor; } }

        [System.Diagnostics.DebuggerNonUserCode]
        public ComplexFloat()
        {
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public ComplexFloat(ComplexFloat other) : this()
        {
            reContent_ = other.reContent_;
            imContent_ = other.imContent_;
            _unknownFields = Google.Protobuf.UnknownFieldSet.Clone(other._unknownFields);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public ComplexFloat Clone()
        {
            return new ComplexFloat(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public float ReContent
        {
            get { return reContent_; }
            // Any float value is accepted, including NaN and infinities; nothing is validated.
            set { reContent_ = value; }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public float ImContent
        {
            get { return imContent_; }
            set { imContent_ = value; }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public override bool Equals(object other)
        {
            return Equals(other as ComplexFloat);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public bool Equals(ComplexFloat other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            if (ReferenceEquals(other, this))
            {
                return true;
            }
            // Compares bit patterns rather than using ==, so a NaN equals a NaN with the same
            // bits, keeping Equals reflexive for such values.
            if (!Google.Protobuf.Collections.ProtobufEqualityComparers.BitwiseSingleEqualityComparer.Equals(ReContent, other.ReContent)) return false;
            if (!Google.Protobuf.Collections.ProtobufEqualityComparers.BitwiseSingleEqualityComparer.Equals(ImContent, other.ImContent)) return false;
            return object.Equals(_unknownFields, other._unknownFields);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public override int GetHashCode()
        {
            int hash = 1;
            // Zero fields are skipped, so a message with both fields at zero and no unknown fields
            // hashes to 1.
            if (ReContent != 0F) hash ^= Google.Protobuf.Collections.ProtobufEqualityComparers.BitwiseSingleEqualityComparer.GetHashCode(ReContent);
            if (ImContent != 0F) hash ^= Google.Protobuf.Collections.ProtobufEqualityComparers.BitwiseSingleEqualityComparer.GetHashCode(ImContent);
            if (_unknownFields != null)
            {
                hash ^= _unknownFields.GetHashCode();
            }
            return hash;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public override string ToString()
        {
            return Google.Protobuf.JsonFormatter.ToDiagnosticString(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public void WriteTo(Google.Protobuf.CodedOutputStream output)
        {
            // Zero is the proto3 default and is omitted; the reader then leaves the field at its
            // default, so the value still round-trips.
            if (ReContent != 0F)
            {
                // Tag 13 is (1 << 3) | 5, field 1 with the 32-bit fixed wire type; tag 21 below is
                // (2 << 3) | 5 for field 2.
                output.WriteRawTag(13);
                output.WriteFloat(ReContent);
            }
            if (ImContent != 0F)
            {
                output.WriteRawTag(21);
                output.WriteFloat(ImContent);
            }
            if (_unknownFields != null)
            {
                _unknownFields.WriteTo(output);
            }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public int CalculateSize()
        {
            int size = 0;
            if (ReContent != 0F)
            {
                // One tag byte plus four fixed bytes: a message with both fields non-zero measures
                // 10 bytes before unknown fields.
                size += 1 + 4;
            }
            if (ImContent != 0F)
            {
                size += 1 + 4;
            }
            if (_unknownFields != null)
            {
                size += _unknownFields.CalculateSize();
            }
            return size;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public void MergeFrom(ComplexFloat other)
        {
            if (other == null)
            {
                return;
            }
            // Only non-zero source fields overwrite: merging ReContent 0, ImContent 3 into
            // ReContent 2, ImContent 5 gives ReContent 2, ImContent 3, so a merge can never reset
            // a field to zero.
            if (other.ReContent != 0F)
            {
                ReContent = other.ReContent;
            }
            if (other.ImContent != 0F)
            {
                ImContent = other.ImContent;
            }
            _unknownFields = Google.Protobuf.UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public void MergeFrom(Google.Protobuf.CodedInputStream input)
        {
            uint tag;
            while ((tag = input.ReadTag()) != 0)
            {
                switch (tag)
                {
                    // If a field appears more than once in the stream, each read overwrites the
                    // last, so the final occurrence wins.
                    case 13:
                        ReContent = input.ReadFloat();
                        break;
                    case 21:
                        ImContent = input.ReadFloat();
                        break;
                    default:
                        _unknownFields = Google.Protobuf.UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Same shape as ComplexFloat but with double fields, which use the 64-bit fixed wire type and
    /// eight data bytes each.
    /// </summary>
    public sealed class ComplexDouble : Google.Protobuf.IMessage<ComplexDouble>, Google.Protobuf.IMessage, System.IEquatable<ComplexDouble>, Google.Protobuf.IDeepCloneable<ComplexDouble>
    {
        private static readonly Google.Protobuf.MessageParser<ComplexDouble> _parser = new Google.Protobuf.MessageParser<ComplexDouble>(() => new ComplexDouble());
        private Google.Protobuf.UnknownFieldSet _unknownFields;
        public const int ReContentFieldNumber = 1;
        private double reContent_;
        public const int ImContentFieldNumber = 2;
        private double imContent_;

        [System.Diagnostics.DebuggerNonUserCode]
        public static Google.Protobuf.MessageParser<ComplexDouble> Parser { get { return _parser; } }

        [System.Diagnostics.DebuggerNonUserCode]
        public static Google.Protobuf.Reflection.MessageDescriptor Descriptor { get { return CdmReflection.Descriptor.MessageTypes[5]; } }

        [System.Diagnostics.DebuggerNonUserCode]
        Google.Protobuf.Reflection.MessageDescriptor Google.Protobuf.IMessage.Descriptor { get { return Descriptor; } }

        [System.Diagnostics.DebuggerNonUserCode]
        public ComplexDouble()
        {
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public ComplexDouble(ComplexDouble other) : this()
        {
            reContent_ = other.reContent_;
            imContent_ = other.imContent_;
            _unknownFields = Google.Protobuf.UnknownFieldSet.Clone(other._unknownFields);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public ComplexDouble Clone()
        {
            return new ComplexDouble(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public double ReContent
        {
            get { return reContent_; }
            set { reContent_ = value; }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public double ImContent
        {
            get { return imContent_; }
            set { imContent_ = value; }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public override bool Equals(object other)
        {
            return Equals(other as ComplexDouble);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public bool Equals(ComplexDouble other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            if (ReferenceEquals(other, this))
            {
                return true;
            }
            // Bitwise comparison of the double values, with the same NaN behaviour as the float
            // version.
            if (!Google.Protobuf.Collections.ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(ReContent, other.ReContent)) return false;
            if (!Google.Protobuf.Collections.ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(ImContent, other.ImContent)) return false;
            return object.Equals(_unknownFields, other._unknownFields);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public override int GetHashCode()
        {
            int hash = 1;
            if (ReContent != 0D) hash ^= Google.Protobuf.Collections.ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(ReContent);
            if (ImContent != 0D) hash ^= Google.Protobuf.Collections.ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(ImContent);
            if (_unknownFields != null)
            {
                hash ^= _unknownFields.GetHashCode();
            }
            return hash;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public override string ToString()
        {
            return Google.Protobuf.JsonFormatter.ToDiagnosticString(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public void WriteTo(Google.Protobuf.CodedOutputStream output)
        {
            if (ReContent != 0D)
            {
                // Tag 9 is (1 << 3) | 1, field 1 with the 64-bit fixed wire type; tag 17 below is
                // (2 << 3) | 1 for field 2.
                output.WriteRawTag(9);
                output.WriteDouble(ReContent);
            }
            if (ImContent != 0D)
            {
                output.WriteRawTag(17);
                output.WriteDouble(ImContent);
            }
            if (_unknownFields != null)
            {
                _unknownFields.WriteTo(output);
            }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public int CalculateSize()
        {
            int size = 0;
            if (ReContent != 0D)
            {
                // One tag byte plus eight fixed bytes per non-zero field, so 18 bytes when both
                // are set.
                size += 1 + 8;
            }
            if (ImContent != 0D)
            {
                size += 1 + 8;
            }
            if (_unknownFields != null)
            {
                size += _unknownFields.CalculateSize();
            }
            return size;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public void MergeFrom(ComplexDouble other)
        {
            if (other == null)
            {
                return;
            }
            // As with ComplexFloat, a zero in the source is treated as unset and leaves this field
            // unchanged.
            if (other.ReContent != 0D)
            {
                ReContent = other.ReContent;
            }
            if (other.ImContent != 0D)
            {
                ImContent = other.ImContent;
            }
            _unknownFields = Google.Protobuf.UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public void MergeFrom(Google.Protobuf.CodedInputStream input)
        {
            uint tag;
            while ((tag = input.ReadTag()) != 0)
            {
                switch (tag)
                {
                    // The case labels must match the tags written in WriteTo; changing one without
                    // the other makes the value land in unknown fields on the next read.
                    case 9:
                        ReContent = input.ReadDouble();
                        break;
                    case 17:
                        ImContent = input.ReadDouble();
                        break;
                    default:
                        _unknownFields = Google.Protobuf.UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Message holding a signed 64-bit SecondsContent and an unsigned 64-bit FractionalContent,
    /// both sent as varints; the code imposes no range or relation between the two.
    /// </summary>
    public sealed class ChronoData : Google.Protobuf.IMessage<ChronoData>, Google.Protobuf.IMessage, System.IEquatable<ChronoData>, Google.Protobuf.IDeepCloneable<ChronoData>
    {
        private static readonly Google.Protobuf.MessageParser<ChronoData> _parser = new Google.Protobuf.MessageParser<ChronoData>(() => new ChronoData());
        private Google.Protobuf.UnknownFieldSet _unknownFields;
        public const int SecondsContentFieldNumber = 1;
        private long secondsContent_;
        public const int FractionalContentFieldNumber = 2;
        private ulong fractionalContent_;

        [System.Diagnostics.DebuggerNonUserCode]
        public static Google.Protobuf.MessageParser<ChronoData> Parser { get { return _parser; } }

        [System.Diagnostics.DebuggerNonUserCode]
        public static Google.Protobuf.Reflection.MessageDescriptor Descriptor { get { return CdmReflection.Descriptor.MessageTypes[6]; } }

        [System.Diagnostics.DebuggerNonUserCode]
        Google.Protobuf.Reflection.MessageDescriptor Google.Protobuf.IMessage.Descriptor { get { return Descriptor; } }

        [System.Diagnostics.DebuggerNonUserCode]
        public ChronoData()
        {
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public ChronoData(ChronoData other) : this()
        {
            secondsContent_ = other.secondsContent_;
            fractionalContent_ = other.fractionalContent_;
            _unknownFields = Google.Protobuf.UnknownFieldSet.Clone(other._unknownFields);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public ChronoData Clone()
        {
            return new ChronoData(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public long SecondsContent
        {
            get { return secondsContent_; }
            set { secondsContent_ = value; }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public ulong FractionalContent
        {
            get { return fractionalContent_; }
            set { fractionalContent_ = value; }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public override bool Equals(object other)
        {
            return Equals(other as ChronoData);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public bool Equals(ChronoData other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            if (ReferenceEquals(other, this))
            {
                return true;
            }
            // Plain integer comparison suffices here, since integers have no NaN or bit-pattern
            // issues.
            if (SecondsContent != other.SecondsContent) return false;
            if (FractionalContent != other.FractionalContent) return false;
            return object.Equals(_unknownFields, other._unknownFields);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public override int GetHashCode()
        {
            int hash = 1;
            // Zero fields are skipped, so they add nothing to the hash, matching their absence on
            // the wire.
            if (SecondsContent != 0L) hash ^= SecondsContent.GetHashCode();
            if (FractionalContent != 0UL) hash ^= FractionalContent.GetHashCode();
            if (_unknownFields != null)
            {
                hash ^= _unknownFields.GetHashCode();
            }
            return hash;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public override string ToString()
        {
            return Google.Protobuf.JsonFormatter.ToDiagnosticString(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public void WriteTo(Google.Protobuf.CodedOutputStream output)
        {
            if (SecondsContent != 0L)
            {
                // Tags 8 and 16 are fields 1 and 2 with the varint wire type (wire type 0).
                output.WriteRawTag(8);
                output.WriteInt64(SecondsContent);
            }
            if (FractionalContent != 0UL)
            {
                output.WriteRawTag(16);
                output.WriteUInt64(FractionalContent);
            }
            if (_unknownFields != null)
            {
                _unknownFields.WriteTo(output);
            }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public int CalculateSize()
        {
            int size = 0;
            if (SecondsContent != 0L)
            {
                // Varint length grows with magnitude: SecondsContent = 300 needs two varint bytes
                // plus the tag byte, 3 in all, while any negative value takes the full ten varint
                // bytes because int64 is not zigzag-encoded.
                size += 1 + Google.Protobuf.CodedOutputStream.ComputeInt64Size(SecondsContent);
            }
            if (FractionalContent != 0UL)
            {
                // The unsigned field's varint runs from one byte for values below 128 up to ten
                // bytes for the largest values.
                size += 1 + Google.Protobuf.CodedOutputStream.ComputeUInt64Size(FractionalContent);
            }
            if (_unknownFields != null)
            {
                size += _unknownFields.CalculateSize();
            }
            return size;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public void MergeFrom(ChronoData other)
        {
            if (other == null)
            {
                return;
            }
            // Only non-zero source values overwrite, so merging cannot clear either field back to
            // zero.
            if (other.SecondsContent != 0L)
            {
                SecondsContent = other.SecondsContent;
            }
            if (other.FractionalContent != 0UL)
            {
                FractionalContent = other.FractionalContent;
            }
            _unknownFields = Google.Protobuf.UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public void MergeFrom(Google.Protobuf.CodedInputStream input)
        {
            uint tag;
            while ((tag = input.ReadTag()) != 0)
            {
                switch (tag)
                {
                    // Values are read with the same signed and unsigned varint decoders that
                    // WriteTo uses to encode them, so a negative SecondsContent round-trips
                    // intact.
                    case 8:
                        SecondsContent = input.ReadInt64();
                        break;
                    case 16:
                        FractionalContent = input.ReadUInt64();
                        break;
                    default:
                        _unknownFields = Google.Protobuf.UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
                        break;
                }
            }
        }
    }
}
