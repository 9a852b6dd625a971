/*
 * Holds a protocol buffer message that pairs one typed array payload with a data-order string and
 * a list of unsigned dimensions. The payload is a oneof: one object slot plus a case enum that
 * says which of the sixteen typed accessors owns it, so setting any accessor replaces whatever
 * payload was there and every other accessor then reads null. Bytes come in through
 * MergeFrom(CodedInputStream), which dispatches on whole wire tags, and go out through
 * CalculateSize and WriteTo, which must agree on which fields are present and how many bytes each
 * tag takes. Clone, Equals, GetHashCode and MergeFrom(ArrayDataUnion) all walk the same case enum,
 * so a new payload kind has to be added to each of them together.
 */
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Keysight.CdmProtobuf {
//! @cond
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

/// <summary>
/// Array data of various types together with dimensions
/// </summary>
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
public sealed partial class ArrayDataUnion : pb::IMessage<ArrayDataUnion>, pb::IDeepCloneable<ArrayDataUnion> {
  /// <summary>
  /// Keeps fields read from the wire whose tags this message does not recognize, so they survive a
  /// parse followed by a rewrite. It stays null until the first such field arrives, which is why
  /// every use checks for null.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;

  /// <summary>
  /// Shared parser whose factory builds a fresh empty instance for each parse; see _parser.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static pb::MessageParser<ArrayDataUnion> Parser { get { return _parser; } }

  /// <summary>
  /// Schema taken by position from the message types listed in the reflection descriptor. The index
  /// has to match this message's place in that list, or reflection-based tools such as the JSON
  /// formatter would describe the wrong message.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static pbr::MessageDescriptor Descriptor {
    get { return global::Keysight.CdmProtobuf.CdmReflection.Descriptor.MessageTypes[20]; }
  }

  /// <summary>
  /// Explicit interface member that forwards to the static Descriptor, so code holding only an
  /// IMessage reaches the same schema.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }
  
  /// <summary>
  /// Empty instance: no payload (case None), empty Dataorder, no dimensions and no unknown fields.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public ArrayDataUnion() {
  }

  /// <summary>
  /// Copy constructor behind Clone. dataorder_ can be shared because strings are immutable, while
  /// dimensions are cloned into a new list. Only the payload named by the source's case is cloned,
  /// and the setter used for it also sets contentCase_, so the copy reports the same case; with
  /// case None no branch runs and the copy has no payload.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public ArrayDataUnion(ArrayDataUnion other) : this() {
    dataorder_ = other.dataorder_;
    dimensions_ = other.dimensions_.Clone();
    // Switching on the case instead of testing each accessor for null is enough, because at most
    // one accessor can be non-null and the case says which.
    switch (other.ContentCase) {
      case ContentOneofCase.StringContent:
        StringContent = other.StringContent.Clone();
        break;
      case ContentOneofCase.FloatContent:
        FloatContent = other.FloatContent.Clone();
        break;
      case ContentOneofCase.DoubleContent:
        DoubleContent = other.DoubleContent.Clone();
        break;
      case ContentOneofCase.Int8Content:
        Int8Content = other.Int8Content.Clone();
        break;
      case ContentOneofCase.Int16Content:
        Int16Content = other.Int16Content.Clone();
        break;
      case ContentOneofCase.Int32Content:
        Int32Content = other.Int32Content.Clone();
        break;
      case ContentOneofCase.Int64Content:
        Int64Content = other.Int64Content.Clone();
        break;
      case ContentOneofCase.UnsignedInt8Content:
        UnsignedInt8Content = other.UnsignedInt8Content.Clone();
        break;
      case ContentOneofCase.UnsignedInt16Content:
        UnsignedInt16Content = other.UnsignedInt16Content.Clone();
        break;
      case ContentOneofCase.UnsignedInt32Content:
        UnsignedInt32Content = other.UnsignedInt32Content.Clone();
        break;
      case ContentOneofCase.UnsignedInt64Content:
        UnsignedInt64Content = other.UnsignedInt64Content.Clone();
        break;
      case ContentOneofCase.BoolContent:
        BoolContent = other.BoolContent.Clone();
        break;
      case ContentOneofCase.ComplexFloatContent:
        ComplexFloatContent = other.ComplexFloatContent.Clone();
        break;
      case ContentOneofCase.ComplexDoubleContent:
        ComplexDoubleContent = other.ComplexDoubleContent.Clone();
        break;
      case ContentOneofCase.DurationContent:
        DurationContent = other.DurationContent.Clone();
        break;
      case ContentOneofCase.TimePointContent:
        TimePointContent = other.TimePointContent.Clone();
        break;
    }

    // Unknown fields are cloned too, so the copy writes back out the bytes the schema does not
    // know.
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  /// <summary>
  /// The clone gets its own dimensions list and its own cloned payload object, so adding dimensions
  /// to it or replacing its payload leaves this instance as it was.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public ArrayDataUnion Clone() {
    return new ArrayDataUnion(this);
  }

  /// <summary>Field number for the "StringContent" field.</summary>
  public const int StringContentFieldNumber = 1;
  /// <summary>
  /// Field 1, written with tag 10. The getter returns the shared slot cast to ArrayString only
  /// while the case is StringContent, otherwise null. Assigning null clears whatever payload was
  /// set, even one owned by another accessor, because content_ is overwritten before the null test
  /// picks the case.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public global::Keysight.CdmProtobuf.ArrayString StringContent {
    // The cast cannot fail, since content_ only holds an ArrayString when it was stored through
    // this setter, which also set this case.
    get { return contentCase_ == ContentOneofCase.StringContent ? (global::Keysight.CdmProtobuf.ArrayString) content_ : null; }
    set {
      content_ = value;
      contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.StringContent;
    }
  }

  /// <summary>Field number for the "FloatContent" field.</summary>
  public const int FloatContentFieldNumber = 2;
  /// <summary>
  /// Field 2, tag 18. Reads null unless ContentCase is FloatContent; assigning it replaces any
  /// other payload in the shared slot.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public global::Keysight.CdmProtobuf.ArrayFloat FloatContent {
    get { return contentCase_ == ContentOneofCase.FloatContent ? (global::Keysight.CdmProtobuf.ArrayFloat) content_ : null; }
    set {
      content_ = value;
      contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.FloatContent;
    }
  }

  /// <summary>Field number for the "DoubleContent" field.</summary>
  public const int DoubleContentFieldNumber = 3;
  /// <summary>
  /// Field 3, tag 26; same single-slot rules as StringContent.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public global::Keysight.CdmProtobuf.ArrayDouble DoubleContent {
    get { return contentCase_ == ContentOneofCase.DoubleContent ? (global::Keysight.CdmProtobuf.ArrayDouble) content_ : null; }
    set {
      content_ = value;
      contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.DoubleContent;
    }
  }

  /// <summary>Field number for the "Int8Content" field.</summary>
  public const int Int8ContentFieldNumber = 4;
  /// <summary>
  /// Field 4, tag 34; reads null unless the case is Int8Content.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public global::Keysight.CdmProtobuf.ArrayInt8 Int8Content {
    get { return contentCase_ == ContentOneofCase.Int8Content ? (global::Keysight.CdmProtobuf.ArrayInt8) content_ : null; }
    set {
      content_ = value;
      contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.Int8Content;
    }
  }

  /// <summary>Field number for the "Int16Content" field.</summary>
  public const int Int16ContentFieldNumber = 5;
  /// <summary>
  /// Field 5, tag 42; assigning a value switches the case to Int16Content and drops the earlier
  /// payload.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public global::Keysight.CdmProtobuf.ArrayInt16 Int16Content {
    get { return contentCase_ == ContentOneofCase.Int16Content ? (global::Keysight.CdmProtobuf.ArrayInt16) content_ : null; }
    set {
      content_ = value;
      contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.Int16Content;
    }
  }

  /// <summary>Field number for the "Int32Content" field.</summary>
  public const int Int32ContentFieldNumber = 6;
  /// <summary>
  /// Field 6, tag 50; same single-slot rules as the other payload accessors.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public global::Keysight.CdmProtobuf.ArrayInt32 Int32Content {
    get { return contentCase_ == ContentOneofCase.Int32Content ? (global::Keysight.CdmProtobuf.ArrayInt32) content_ : null; }
    set {
      content_ = value;
      contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.Int32Content;
    }
  }

  /// <summary>Field number for the "Int64Content" field.</summary>
  public const int Int64ContentFieldNumber = 7;
  /// <summary>
  /// Field 7, tag 58; reads null unless the case is Int64Content.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public global::Keysight.CdmProtobuf.ArrayInt64 Int64Content {
    get { return contentCase_ == ContentOneofCase.Int64Content ? (global::Keysight.CdmProtobuf.ArrayInt64) content_ : null; }
    set {
      content_ = value;
      contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.Int64Content;
    }
  }

  /// <summary>Field number for the "UnsignedInt8Content" field.</summary>
  public const int UnsignedInt8ContentFieldNumber = 8;
  /// <summary>
  /// Field 8, tag 66; assigning null here sets the case to None whatever it was before.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public global::Keysight.CdmProtobuf.ArrayUnsignedInt8 UnsignedInt8Content {
    get { return contentCase_ == ContentOneofCase.UnsignedInt8Content ? (global::Keysight.CdmProtobuf.ArrayUnsignedInt8) content_ : null; }
    set {
      content_ = value;
      contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.UnsignedInt8Content;
    }
  }

  /// <summary>Field number for the "UnsignedInt16Content" field.</summary>
  public const int UnsignedInt16ContentFieldNumber = 9;
  /// <summary>
  /// Field 9, tag 74; same single-slot rules.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public global::Keysight.CdmProtobuf.ArrayUnsignedInt16 UnsignedInt16Content {
    get { return contentCase_ == ContentOneofCase.UnsignedInt16Content ? (global::Keysight.CdmProtobuf.ArrayUnsignedInt16) content_ : null; }
    set {
      content_ = value;
      contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.UnsignedInt16Content;
    }
  }

  /// <summary>Field number for the "UnsignedInt32Content" field.</summary>
  public const int UnsignedInt32ContentFieldNumber = 10;
  /// <summary>
  /// Field 10, tag 82; reads null unless the case is UnsignedInt32Content.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public global::Keysight.CdmProtobuf.ArrayUnsignedInt32 UnsignedInt32Content {
    get { return contentCase_ == ContentOneofCase.UnsignedInt32Content ? (global::Keysight.CdmProtobuf.ArrayUnsignedInt32) content_ : null; }
    set {
      content_ = value;
      contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.UnsignedInt32Content;
    }
  }

  /// <summary>Field number for the "UnsignedInt64Content" field.</summary>
  public const int UnsignedInt64ContentFieldNumber = 11;
  /// <summary>
  /// Field 11, tag 90; same single-slot rules.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public global::Keysight.CdmProtobuf.ArrayUnsignedInt64 UnsignedInt64Content {
    get { return contentCase_ == ContentOneofCase.UnsignedInt64Content ? (global::Keysight.CdmProtobuf.ArrayUnsignedInt64) content_ : null; }
    set {
      content_ = value;
      contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.UnsignedInt64Content;
    }
  }

  /// <summary>Field number for the "BoolContent" field.</summary>
  public const int BoolContentFieldNumber = 12;
  /// <summary>
  /// Field 12, tag 98; reads null unless the case is BoolContent.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public global::Keysight.CdmProtobuf.ArrayBool BoolContent {
    get { return contentCase_ == ContentOneofCase.BoolContent ? (global::Keysight.CdmProtobuf.ArrayBool) content_ : null; }
    set {
      content_ = value;
      contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.BoolContent;
    }
  }

  /// <summary>Field number for the "ComplexFloatContent" field.</summary>
  public const int ComplexFloatContentFieldNumber = 13;
  /// <summary>
  /// Field 13, tag 106. It shares the ArrayFloat type with FloatContent, so only ContentCase, not
  /// the runtime type of the stored object, tells a reader which of the two it holds.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public global::Keysight.CdmProtobuf.ArrayFloat ComplexFloatContent {
    get { return contentCase_ == ContentOneofCase.ComplexFloatContent ? (global::Keysight.CdmProtobuf.ArrayFloat) content_ : null; }
    set {
      content_ = value;
      contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.ComplexFloatContent;
    }
  }

  /// <summary>Field number for the "ComplexDoubleContent" field.</summary>
  public const int ComplexDoubleContentFieldNumber = 14;
  /// <summary>
  /// Field 14, tag 114. Shares ArrayDouble with DoubleContent; as with the float pair, the case
  /// alone separates them.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public global::Keysight.CdmProtobuf.ArrayDouble ComplexDoubleContent {
    get { return contentCase_ == ContentOneofCase.ComplexDoubleContent ? (global::Keysight.CdmProtobuf.ArrayDouble) content_ : null; }
    set {
      content_ = value;
      contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.ComplexDoubleContent;
    }
  }

  /// <summary>Field number for the "DurationContent" field.</summary>
  public const int DurationContentFieldNumber = 17;
  /// <summary>
  /// Field 17 skips 15 and 16, which belong to Dataorder and Dimensions outside the oneof. Fields
  /// above 15 need a two-byte tag, which WriteTo and CalculateSize both account for.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public global::Keysight.CdmProtobuf.ArrayChronoData DurationContent {
    get { return contentCase_ == ContentOneofCase.DurationContent ? (global::Keysight.CdmProtobuf.ArrayChronoData) content_ : null; }
    set {
      content_ = value;
      contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.DurationContent;
    }
  }

  /// <summary>Field number for the "TimePointContent" field.</summary>
  public const int TimePointContentFieldNumber = 18;
  /// <summary>
  /// Field 18 shares ArrayChronoData with DurationContent, so again only the case distinguishes a
  /// duration payload from a time-point payload.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public global::Keysight.CdmProtobuf.ArrayChronoData TimePointContent {
    get { return contentCase_ == ContentOneofCase.TimePointContent ? (global::Keysight.CdmProtobuf.ArrayChronoData) content_ : null; }
    set {
      content_ = value;
      contentCase_ = value == null ? ContentOneofCase.None : ContentOneofCase.TimePointContent;
    }
  }

  /// <summary>Field number for the "Dataorder" field.</summary>
  public const int DataorderFieldNumber = 15;
  /// <summary>
  /// Defaults to the empty string, which this message treats as unset: WriteTo, CalculateSize,
  /// GetHashCode and MergeFrom all skip it when its length is zero.
  /// </summary>
  private string dataorder_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public string Dataorder {
    get { return dataorder_; }
    set {
      // Null is rejected with an ArgumentNullException, keeping the invariant that dataorder_ is
      // never null, which the Length checks elsewhere rely on.
      dataorder_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "Dimensions" field.</summary>
  public const int DimensionsFieldNumber = 16;
  /// <summary>
  /// Codec built with tag 130, that is field 16 times 8 plus wire type 2, so a non-empty list is
  /// written packed: one tag, one length, then every value as a varint.
  /// </summary>
  private static readonly pb::FieldCodec<uint> _repeated_dimensions_codec
      = pb::FieldCodec.ForUInt32(130);
  /// <summary>
  /// Readonly and exposed only through a getter, so callers edit the list in place rather than
  /// replacing it, and it is never null.
  /// </summary>
  private readonly pbc::RepeatedField<uint> dimensions_ = new pbc::RepeatedField<uint>();
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public pbc::RepeatedField<uint> Dimensions {
    get { return dimensions_; }
  }

  /// <summary>
  /// Single slot shared by all sixteen payload accessors. Its runtime type alone cannot decode it,
  /// since three pairs of accessors share a type.
  /// </summary>
  private object content_;
  /// <summary>
  /// Names the accessor that owns content_, and is None whenever content_ is null. The setters and
  /// ClearContent always change the two fields together, which keeps them consistent.
  /// </summary>
  private ContentOneofCase contentCase_ = ContentOneofCase.None;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public ContentOneofCase ContentCase {
    get { return contentCase_; }
  }

  /// <summary>
  /// Drops the payload and resets the case to None; Dataorder, Dimensions and unknown fields are
  /// left as they are.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void ClearContent() {
    contentCase_ = ContentOneofCase.None;
    content_ = null;
  }
  /// <summary>
  /// Each parse starts from a new empty instance that MergeFrom(CodedInputStream) then fills.
  /// </summary>
  private static readonly pb::MessageParser<ArrayDataUnion> _parser = new pb::MessageParser<ArrayDataUnion>(() => new ArrayDataUnion());
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override bool Equals(object other) {
    // The as cast turns a null argument or an object of another type into null, which the typed
    // overload answers with false.
    return Equals(other as ArrayDataUnion);
  }

  /// <summary>
  /// Value equality over every field. Comparing all sixteen accessors works because each reads null
  /// unless its case is set, so payloads under different cases already differ at the first accessor
  /// where one side is null; ContentCase and the unknown fields are compared as well.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public bool Equals(ArrayDataUnion other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (!object.Equals(StringContent, other.StringContent)) return false;
    if (!object.Equals(FloatContent, other.FloatContent)) return false;
    if (!object.Equals(DoubleContent, other.DoubleContent)) return false;
    if (!object.Equals(Int8Content, other.Int8Content)) return false;
    if (!object.Equals(Int16Content, other.Int16Content)) return false;
    if (!object.Equals(Int32Content, other.Int32Content)) return false;
    if (!object.Equals(Int64Content, other.Int64Content)) return false;
    if (!object.Equals(UnsignedInt8Content, other.UnsignedInt8Content)) return false;
    if (!object.Equals(UnsignedInt16Content, other.UnsignedInt16Content)) return false;
    if (!object.Equals(UnsignedInt32Content, other.UnsignedInt32Content)) return false;
    if (!object.Equals(UnsignedInt64Content, other.UnsignedInt64Content)) return false;
    if (!object.Equals(BoolContent, other.BoolContent)) return false;
    if (!object.Equals(ComplexFloatContent, other.ComplexFloatContent)) return false;
    if (!object.Equals(ComplexDoubleContent, other.ComplexDoubleContent)) return false;
    if (!object.Equals(DurationContent, other.DurationContent)) return false;
    if (!object.Equals(TimePointContent, other.TimePointContent)) return false;
    // Dataorder is compared by string value, and dimensions element by element in order, so [3, 4]
    // and [4, 3] are unequal.
    if (Dataorder != other.Dataorder) return false;
    if(!dimensions_.Equals(other.dimensions_)) return false;
    if (ContentCase != other.ContentCase) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  /// <summary>
  /// Hash built by XOR-ing field hashes into a start value of 1. Only fields Equals would treat as
  /// set contribute: an empty Dataorder is skipped, and only the accessor named by the case is
  /// hashed, which also avoids calling GetHashCode on a null accessor.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override int GetHashCode() {
    int hash = 1;
    if (contentCase_ == ContentOneofCase.StringContent) hash ^= StringContent.GetHashCode();
    if (contentCase_ == ContentOneofCase.FloatContent) hash ^= FloatContent.GetHashCode();
    if (contentCase_ == ContentOneofCase.DoubleContent) hash ^= DoubleContent.GetHashCode();
    if (contentCase_ == ContentOneofCase.Int8Content) hash ^= Int8Content.GetHashCode();
    if (contentCase_ == ContentOneofCase.Int16Content) hash ^= Int16Content.GetHashCode();
    if (contentCase_ == ContentOneofCase.Int32Content) hash ^= Int32Content.GetHashCode();
    if (contentCase_ == ContentOneofCase.Int64Content) hash ^= Int64Content.GetHashCode();
    if (contentCase_ == ContentOneofCase.UnsignedInt8Content) hash ^= UnsignedInt8Content.GetHashCode();
    if (contentCase_ == ContentOneofCase.UnsignedInt16Content) hash ^= UnsignedInt16Content.GetHashCode();
    if (contentCase_ == ContentOneofCase.UnsignedInt32Content) hash ^= UnsignedInt32Content.GetHashCode();
    if (contentCase_ == ContentOneofCase.UnsignedInt64Content) hash ^= UnsignedInt64Content.GetHashCode();
    if (contentCase_ == ContentOneofCase.BoolContent) hash ^= BoolContent.GetHashCode();
    if (contentCase_ == ContentOneofCase.ComplexFloatContent) hash ^= ComplexFloatContent.GetHashCode();
    if (contentCase_ == ContentOneofCase.ComplexDoubleContent) hash ^= ComplexDoubleContent.GetHashCode();
    if (contentCase_ == ContentOneofCase.DurationContent) hash ^= DurationContent.GetHashCode();
    if (contentCase_ == ContentOneofCase.TimePointContent) hash ^= TimePointContent.GetHashCode();
    if (Dataorder.Length != 0) hash ^= Dataorder.GetHashCode();
    hash ^= dimensions_.GetHashCode();
    // Mixing in the case number keeps equal arrays under different cases apart: with everything
    // else the same, FloatContent (2) and ComplexFloatContent (13) give hashes that differ by 2
    // XOR 13 = 15.
    hash ^= (int) contentCase_;
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override string ToString() {
    // Renders the message as diagnostic JSON text, meant for logs and debugging rather than for
    // data exchange.
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  /// <summary>
  /// Writes fields in ascending field-number order: payload fields 1 to 14, then Dataorder (15) and
  /// Dimensions (16), then payload fields 17 and 18, then unknown fields. At most one payload
  /// branch matches, so at most one payload is written. Every payload tag is field number times 8
  /// plus 2, the length-delimited wire type.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void WriteTo(pb::CodedOutputStream output) {
    if (contentCase_ == ContentOneofCase.StringContent) {
      // Tag 10 is field 1 times 8 plus 2; WriteMessage then writes the sub-message's length prefix
      // followed by its bytes.
      output.WriteRawTag(10);
      output.WriteMessage(StringContent);
    }
    if (contentCase_ == ContentOneofCase.FloatContent) {
      output.WriteRawTag(18);
      output.WriteMessage(FloatContent);
    }
    if (contentCase_ == ContentOneofCase.DoubleContent) {
      output.WriteRawTag(26);
      output.WriteMessage(DoubleContent);
    }
    if (contentCase_ == ContentOneofCase.Int8Content) {
      output.WriteRawTag(34);
      output.WriteMessage(Int8Content);
    }
    if (contentCase_ == ContentOneofCase.Int16Content) {
      output.WriteRawTag(42);
      output.WriteMessage(Int16Content);
    }
    if (contentCase_ == ContentOneofCase.Int32Content) {
      output.WriteRawTag(50);
      output.WriteMessage(Int32Content);
    }
    if (contentCase_ == ContentOneofCase.Int64Content) {
      output.WriteRawTag(58);
      output.WriteMessage(Int64Content);
    }
    if (contentCase_ == ContentOneofCase.UnsignedInt8Content) {
      output.WriteRawTag(66);
      output.WriteMessage(UnsignedInt8Content);
    }
    if (contentCase_ == ContentOneofCase.UnsignedInt16Content) {
      output.WriteRawTag(74);
      output.WriteMessage(UnsignedInt16Content);
    }
    if (contentCase_ == ContentOneofCase.UnsignedInt32Content) {
      output.WriteRawTag(82);
      output.WriteMessage(UnsignedInt32Content);
    }
    if (contentCase_ == ContentOneofCase.UnsignedInt64Content) {
      output.WriteRawTag(90);
      output.WriteMessage(UnsignedInt64Content);
    }
    if (contentCase_ == ContentOneofCase.BoolContent) {
      output.WriteRawTag(98);
      output.WriteMessage(BoolContent);
    }
    if (contentCase_ == ContentOneofCase.ComplexFloatContent) {
      output.WriteRawTag(106);
      output.WriteMessage(ComplexFloatContent);
    }
    if (contentCase_ == ContentOneofCase.ComplexDoubleContent) {
      output.WriteRawTag(114);
      output.WriteMessage(ComplexDoubleContent);
    }
    if (Dataorder.Length != 0) {
      // Tag 122 is 15 times 8 plus 2, a length-delimited string; skipping it when empty means a
      // default message writes nothing for it.
      output.WriteRawTag(122);
      output.WriteString(Dataorder);
    }
    // Writes nothing for an empty list; otherwise tag 130 and the packed varints, through the
    // codec.
    dimensions_.WriteTo(output, _repeated_dimensions_codec);
    if (contentCase_ == ContentOneofCase.DurationContent) {
      // Tag 138 (17 times 8 plus 2) does not fit in one varint byte, so it goes out as two: 138,
      // which is the low seven bits 10 with the continuation bit 128 set, then 1 for the remaining
      // 128.
      output.WriteRawTag(138, 1);
      output.WriteMessage(DurationContent);
    }
    if (contentCase_ == ContentOneofCase.TimePointContent) {
      // Tag 146 (18 times 8 plus 2) is split the same way: 146 is 18 with the continuation bit
      // set, then 1.
      output.WriteRawTag(146, 1);
      output.WriteMessage(TimePointContent);
    }
    // Unknown fields go last, byte for byte as they were read.
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  /// <summary>
  /// Must agree exactly with WriteTo, since the result is used to size buffers and length prefixes:
  /// each present field adds its tag length plus its encoded body. Tags for fields 1 to 15 fit in
  /// one byte and those for 17 and 18 take two, hence the 1s and 2s below.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public int CalculateSize() {
    int size = 0;
    if (contentCase_ == ContentOneofCase.StringContent) {
      // ComputeMessageSize already counts the length prefix along with the body, so only the tag
      // byte is added here.
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(StringContent);
    }
    if (contentCase_ == ContentOneofCase.FloatContent) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(FloatContent);
    }
    if (contentCase_ == ContentOneofCase.DoubleContent) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(DoubleContent);
    }
    if (contentCase_ == ContentOneofCase.Int8Content) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(Int8Content);
    }
    if (contentCase_ == ContentOneofCase.Int16Content) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(Int16Content);
    }
    if (contentCase_ == ContentOneofCase.Int32Content) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(Int32Content);
    }
    if (contentCase_ == ContentOneofCase.Int64Content) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(Int64Content);
    }
    if (contentCase_ == ContentOneofCase.UnsignedInt8Content) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(UnsignedInt8Content);
    }
    if (contentCase_ == ContentOneofCase.UnsignedInt16Content) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(UnsignedInt16Content);
    }
    if (contentCase_ == ContentOneofCase.UnsignedInt32Content) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(UnsignedInt32Content);
    }
    if (contentCase_ == ContentOneofCase.UnsignedInt64Content) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(UnsignedInt64Content);
    }
    if (contentCase_ == ContentOneofCase.BoolContent) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(BoolContent);
    }
    if (contentCase_ == ContentOneofCase.ComplexFloatContent) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(ComplexFloatContent);
    }
    if (contentCase_ == ContentOneofCase.ComplexDoubleContent) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(ComplexDoubleContent);
    }
    if (contentCase_ == ContentOneofCase.DurationContent) {
      // Two bytes for tag 138, matching the two bytes WriteTo emits for it.
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(DurationContent);
    }
    if (contentCase_ == ContentOneofCase.TimePointContent) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(TimePointContent);
    }
    if (Dataorder.Length != 0) {
      // Tag byte plus length prefix plus UTF-8 bytes: a three-character ASCII value costs 1 + 1 +
      // 3 = 5 bytes.
      size += 1 + pb::CodedOutputStream.ComputeStringSize(Dataorder);
    }
    // Zero for an empty list. For dimensions [3, 200]: 3 takes one varint byte and 200 takes two,
    // so the packed body is 3 bytes, its length prefix 1 byte and tag 130 two bytes, 6 in all.
    size += dimensions_.CalculateSize(_repeated_dimensions_codec);
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  /// <summary>
  /// Merges another message into this one: Dataorder is overwritten only when the source's is
  /// non-empty, dimensions are appended, and the payload is merged or replaced according to the
  /// source's case. A null source changes nothing.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void MergeFrom(ArrayDataUnion other) {
    if (other == null) {
      return;
    }
    // An empty source value keeps ours, because empty means unset.
    if (other.Dataorder.Length != 0) {
      Dataorder = other.Dataorder;
    }
    // Appends rather than replaces: merging [2, 3] into [4] gives [4, 2, 3].
    dimensions_.Add(other.dimensions_);
    // With source case None no branch runs and our payload stays. When the source case matches
    // ours, the accessor is non-null and the source merges into the existing payload. When it
    // differs, our getter for that case reads null, so a new empty object is assigned, which
    // switches the case and drops the previous payload, and the source's payload is merged into
    // it.
    switch (other.ContentCase) {
      case ContentOneofCase.StringContent:
        if (StringContent == null) {
          StringContent = new global::Keysight.CdmProtobuf.ArrayString();
        }
        StringContent.MergeFrom(other.StringContent);
        break;
      case ContentOneofCase.FloatContent:
        if (FloatContent == null) {
          FloatContent = new global::Keysight.CdmProtobuf.ArrayFloat();
        }
        FloatContent.MergeFrom(other.FloatContent);
        break;
      case ContentOneofCase.DoubleContent:
        if (DoubleContent == null) {
          DoubleContent = new global::Keysight.CdmProtobuf.ArrayDouble();
        }
        DoubleContent.MergeFrom(other.DoubleContent);
        break;
      case ContentOneofCase.Int8Content:
        if (Int8Content == null) {
          Int8Content = new global::Keysight.CdmProtobuf.ArrayInt8();
        }
        Int8Content.MergeFrom(other.Int8Content);
        break;
      case ContentOneofCase.Int16Content:
        if (Int16Content == null) {
          Int16Content = new global::Keysight.CdmProtobuf.ArrayInt16();
        }
        Int16Content.MergeFrom(other.Int16Content);
        break;
      case ContentOneofCase.Int32Content:
        if (Int32Content == null) {
          Int32Content = new global::Keysight.CdmProtobuf.ArrayInt32();
        }
        Int32Content.MergeFrom(other.Int32Content);
        break;
      case ContentOneofCase.Int64Content:
        if (Int64Content == null) {
          Int64Content = new global::Keysight.CdmProtobuf.ArrayInt64();
        }
        Int64Content.MergeFrom(other.Int64Content);
        break;
      case ContentOneofCase.UnsignedInt8Content:
        if (UnsignedInt8Content == null) {
          UnsignedInt8Content = new global::Keysight.CdmProtobuf.ArrayUnsignedInt8();
        }
        UnsignedInt8Content.MergeFrom(other.UnsignedInt8Content);
        break;
      case ContentOneofCase.UnsignedInt16Content:
        if (UnsignedInt16Content == null) {
          UnsignedInt16Content = new global::Keysight.CdmProtobuf.ArrayUnsignedInt16();
        }
        UnsignedInt16Content.MergeFrom(other.UnsignedInt16Content);
        break;
      case ContentOneofCase.UnsignedInt32Content:
        if (UnsignedInt32Content == null) {
          UnsignedInt32Content = new global::Keysight.CdmProtobuf.ArrayUnsignedInt32();
        }
        UnsignedInt32Content.MergeFrom(other.UnsignedInt32Content);
        break;
      case ContentOneofCase.UnsignedInt64Content:
        if (UnsignedInt64Content == null) {
          UnsignedInt64Content = new global::Keysight.CdmProtobuf.ArrayUnsignedInt64();
        }
        UnsignedInt64Content.MergeFrom(other.UnsignedInt64Content);
        break;
      case ContentOneofCase.BoolContent:
        if (BoolContent == null) {
          BoolContent = new global::Keysight.CdmProtobuf.ArrayBool();
        }
        BoolContent.MergeFrom(other.BoolContent);
        break;
      case ContentOneofCase.ComplexFloatContent:
        if (ComplexFloatContent == null) {
          ComplexFloatContent = new global::Keysight.CdmProtobuf.ArrayFloat();
        }
        ComplexFloatContent.MergeFrom(other.ComplexFloatContent);
        break;
      case ContentOneofCase.ComplexDoubleContent:
        if (ComplexDoubleContent == null) {
          ComplexDoubleContent = new global::Keysight.CdmProtobuf.ArrayDouble();
        }
        ComplexDoubleContent.MergeFrom(other.ComplexDoubleContent);
        break;
      case ContentOneofCase.DurationContent:
        if (DurationContent == null) {
          DurationContent = new global::Keysight.CdmProtobuf.ArrayChronoData();
        }
        DurationContent.MergeFrom(other.DurationContent);
        break;
      case ContentOneofCase.TimePointContent:
        if (TimePointContent == null) {
          TimePointContent = new global::Keysight.CdmProtobuf.ArrayChronoData();
        }
        TimePointContent.MergeFrom(other.TimePointContent);
        break;
    }

    // Unknown fields from both messages are combined through the helper, and its result is stored
    // back in _unknownFields.
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  /// <summary>
  /// Reads tag after tag until ReadTag returns 0 at the end of the input. Each tag is matched
  /// whole, field number and wire type together, so a known field number arriving with an
  /// unexpected wire type falls to default and is kept as an unknown field.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          // Copies the bytes of an unrecognized field into _unknownFields so that WriteTo can emit
          // them again.
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
          break;
        case 10: {
          // Each payload field is read into a fresh builder. If the same case is already present,
          // its current content is merged in first, so repeated occurrences of one field on the
          // wire combine. Assigning the builder then sets the case, dropping any payload under
          // another case, so the last payload field on the wire decides the case.
          global::Keysight.CdmProtobuf.ArrayString subBuilder = new global::Keysight.CdmProtobuf.ArrayString();
          if (contentCase_ == ContentOneofCase.StringContent) {
            subBuilder.MergeFrom(StringContent);
          }
          // ReadMessage reads the length prefix, then parses exactly that many bytes into the
          // builder.
          input.ReadMessage(subBuilder);
          StringContent = subBuilder;
          break;
        }
        case 18: {
          global::Keysight.CdmProtobuf.ArrayFloat subBuilder = new global::Keysight.CdmProtobuf.ArrayFloat();
          if (contentCase_ == ContentOneofCase.FloatContent) {
            subBuilder.MergeFrom(FloatContent);
          }
          input.ReadMessage(subBuilder);
          FloatContent = subBuilder;
          break;
        }
        case 26: {
          global::Keysight.CdmProtobuf.ArrayDouble subBuilder = new global::Keysight.CdmProtobuf.ArrayDouble();
          if (contentCase_ == ContentOneofCase.DoubleContent) {
            subBuilder.MergeFrom(DoubleContent);
          }
          input.ReadMessage(subBuilder);
          DoubleContent = subBuilder;
          break;
        }
        case 34: {
          global::Keysight.CdmProtobuf.ArrayInt8 subBuilder = new global::Keysight.CdmProtobuf.ArrayInt8();
          if (contentCase_ == ContentOneofCase.Int8Content) {
            subBuilder.MergeFrom(Int8Content);
          }
          input.ReadMessage(subBuilder);
          Int8Content = subBuilder;
          break;
        }
        case 42: {
          global::Keysight.CdmProtobuf.ArrayInt16 subBuilder = new global::Keysight.CdmProtobuf.ArrayInt16();
          if (contentCase_ == ContentOneofCase.Int16Content) {
            subBuilder.MergeFrom(Int16Content);
          }
          input.ReadMessage(subBuilder);
          Int16Content = subBuilder;
          break;
        }
        case 50: {
          global::Keysight.CdmProtobuf.ArrayInt32 subBuilder = new global::Keysight.CdmProtobuf.ArrayInt32();
          if (contentCase_ == ContentOneofCase.Int32Content) {
            subBuilder.MergeFrom(Int32Content);
          }
          input.ReadMessage(subBuilder);
          Int32Content = subBuilder;
          break;
        }
        case 58: {
          global::Keysight.CdmProtobuf.ArrayInt64 subBuilder = new global::Keysight.CdmProtobuf.ArrayInt64();
          if (contentCase_ == ContentOneofCase.Int64Content) {
            subBuilder.MergeFrom(Int64Content);
          }
          input.ReadMessage(subBuilder);
          Int64Content = subBuilder;
          break;
        }
        case 66: {
          global::Keysight.CdmProtobuf.ArrayUnsignedInt8 subBuilder = new global::Keysight.CdmProtobuf.ArrayUnsignedInt8();
          if (contentCase_ == ContentOneofCase.UnsignedInt8Content) {
            subBuilder.MergeFrom(UnsignedInt8Content);
          }
          input.ReadMessage(subBuilder);
          UnsignedInt8Content = subBuilder;
          break;
        }
        case 74: {
          global::Keysight.CdmProtobuf.ArrayUnsignedInt16 subBuilder = new global::Keysight.CdmProtobuf.ArrayUnsignedInt16();
          if (contentCase_ == ContentOneofCase.UnsignedInt16Content) {
            subBuilder.MergeFrom(UnsignedInt16Content);
          }
          input.ReadMessage(subBuilder);
          UnsignedInt16Content = subBuilder;
          break;
        }
        case 82: {
          global::Keysight.CdmProtobuf.ArrayUnsignedInt32 subBuilder = new global::Keysight.CdmProtobuf.ArrayUnsignedInt32();
          if (contentCase_ == ContentOneofCase.UnsignedInt32Content) {
            subBuilder.MergeFrom(UnsignedInt32Content);
          }
          input.ReadMessage(subBuilder);
          UnsignedInt32Content = subBuilder;
          break;
        }
        case 90: {
          global::Keysight.CdmProtobuf.ArrayUnsignedInt64 subBuilder = new global::Keysight.CdmProtobuf.ArrayUnsignedInt64();
          if (contentCase_ == ContentOneofCase.UnsignedInt64Content) {
            subBuilder.MergeFrom(UnsignedInt64Content);
          }
          input.ReadMessage(subBuilder);
          UnsignedInt64Content = subBuilder;
          break;
        }
        case 98: {
          global::Keysight.CdmProtobuf.ArrayBool subBuilder = new global::Keysight.CdmProtobuf.ArrayBool();
          if (contentCase_ == ContentOneofCase.BoolContent) {
            subBuilder.MergeFrom(BoolContent);
          }
          input.ReadMessage(subBuilder);
          BoolContent = subBuilder;
          break;
        }
        case 106: {
          global::Keysight.CdmProtobuf.ArrayFloat subBuilder = new global::Keysight.CdmProtobuf.ArrayFloat();
          if (contentCase_ == ContentOneofCase.ComplexFloatContent) {
            subBuilder.MergeFrom(ComplexFloatContent);
          }
          input.ReadMessage(subBuilder);
          ComplexFloatContent = subBuilder;
          break;
        }
        case 114: {
          global::Keysight.CdmProtobuf.ArrayDouble subBuilder = new global::Keysight.CdmProtobuf.ArrayDouble();
          if (contentCase_ == ContentOneofCase.ComplexDoubleContent) {
            subBuilder.MergeFrom(ComplexDoubleContent);
          }
          input.ReadMessage(subBuilder);
          ComplexDoubleContent = subBuilder;
          break;
        }
        case 122: {
          // Plain assignment, so when the field appears more than once the last occurrence wins.
          Dataorder = input.ReadString();
          break;
        }
        // Accepts both the packed form (tag 130, wire type 2) and the unpacked form (tag 128, 16
        // times 8 plus 0, one varint per tag); AddEntriesFrom appends, so mixed and repeated
        // occurrences accumulate.
        case 130:
        case 128: {
          dimensions_.AddEntriesFrom(input, _repeated_dimensions_codec);
          break;
        }
        // Field 17: tag 138 arrives here as one decoded value even though it took two bytes on the
        // wire.
        case 138: {
          global::Keysight.CdmProtobuf.ArrayChronoData subBuilder = new global::Keysight.CdmProtobuf.ArrayChronoData();
          if (contentCase_ == ContentOneofCase.DurationContent) {
            subBuilder.MergeFrom(DurationContent);
          }
          input.ReadMessage(subBuilder);
          DurationContent = subBuilder;
          break;
        }
        // Field 18: tag 146, also two bytes on the wire; merge rules as for the other payload
        // fields.
        case 146: {
          global::Keysight.CdmProtobuf.ArrayChronoData subBuilder = new global::Keysight.CdmProtobuf.ArrayChronoData();
          if (contentCase_ == ContentOneofCase.TimePointContent) {
            subBuilder.MergeFrom(TimePointContent);
          }
          input.ReadMessage(subBuilder);
          TimePointContent = subBuilder;
          break;
        }
      }
    }
  }

  /// <summary>
  /// Each value equals its payload field's number, and None (0) means no payload. 15 and 16 are
  /// absent because Dataorder and Dimensions are outside the oneof, and GetHashCode XORs these
  /// numbers into the hash.
  /// </summary>
  public enum ContentOneofCase {
    None = 0,
    StringContent = 1,
    FloatContent = 2,
    DoubleContent = 3,
    Int8Content = 4,
    Int16Content = 5,
    Int32Content = 6,
    Int64Content = 7,
    UnsignedInt8Content = 8,
    UnsignedInt16Content = 9,
    UnsignedInt32Content = 10,
    UnsignedInt64Content = 11,
    BoolContent = 12,
    ComplexFloatContent = 13,
    ComplexDoubleContent = 14,
    DurationContent = 17,
    TimePointContent = 18,
  }

}

#endregion


#pragma warning restore 1591, 0612, 3021
//! @endcond
}
