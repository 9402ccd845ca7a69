/*
 * Holds one time-limited bundle entry from live config and converts it to and from raksha's
 * field-numbered form. ReadKey handles one field number at a time and fills the matching member.
 * Write sends the members back under the same numbers, leaving out most fields that still hold
 * their default. The field initializers match the DefaultValue attributes, so a field that Write
 * leaves out keeps the same value when a fresh instance reads the output.
 */
namespace com.torvinex.wolf.liveconfig
{
    using System.ComponentModel;
    using com.torvinex.wolf.config;
    using raksha;

    public class TimeLimitedBundle : RakshaItem
    {
        public string id = string.Empty;

        [DefaultValue("")]
        public string bundle = string.Empty;

        [DefaultValue(0uL)]
        public ulong startTime;

        [DefaultValue(0uL)]
        public ulong endTime;

        [DefaultValue(LiveStatus.UnknownLiveStatus)]
        public LiveStatus liveStatus;

        /// <summary>
        /// The initializer and the default are both -1, so Write leaves this field out at -1. A
        /// value of 0 differs from -1, so it is sent as field 6.
        /// </summary>
        [DefaultValue(-1)]
        public int numberOfPurchasesAllowed = -1;

        [DefaultValue("")]
        public string nameOverride = string.Empty;

        [DefaultValue("")]
        public string descriptionOverride = string.Empty;

        [DefaultValue("")]
        public string hudTextOverride = string.Empty;

        /// <summary>
        /// This field uses the Z int calls on both sides, the same as field 6. If ReadKey and Write
        /// stop using matching calls for a field, that field no longer round-trips.
        /// </summary>
        [DefaultValue(0)]
        public int diamondPercentExtra;

        [DefaultValue("")]
        public string infoDescriptionOverride = string.Empty;

        /// <summary>
        /// Starts as an empty array, not null. Write sends it whenever it is non-null, so an empty
        /// array is still written as field 15.
        /// </summary>
        public CountryState[] countries = new CountryState[0];

        [DefaultValue("")]
        public string abTestGroup = string.Empty;

        /// <summary>
        /// Write sends this field with no null or empty check, unlike most other members.
        /// </summary>
        public string[] platformRequirements = new string[0];

        [DefaultValue(null)]
        public LiveImage bundleDialogImage;

        [DefaultValue(null)]
        public LiveImage shopImage;

        public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

        /// <summary>
        /// Sets only the member for the given number, so a key seen twice keeps its last value.
        /// Numbers 11 to 13 and any other unlisted number reach Skip, so input that carries fields
        /// unknown to this class still reads.
        /// </summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            int key = _key;
            switch (key)
            {
                case 1:
                    id = _input.ReadString ();
                    break;
                case 2:
                    bundle = _input.ReadString ();
                    break;
                case 3:
                    startTime = _input.ReadUlong ();
                    break;
                case 4:
                    endTime = _input.ReadUlong ();
                    break;
                case 5:
                    // The uint is cast straight to LiveStatus with no range check, so a number
                    // that is not in the enum is kept as is.
                    liveStatus = (LiveStatus)_input.ReadUint ();
                    break;
                case 6:
                    numberOfPurchasesAllowed = _input.ReadIntZ ();
                    break;
                case 7:
                    nameOverride = _input.ReadString ();
                    break;
                case 8:
                    descriptionOverride = _input.ReadString ();
                    break;
                case 9:
                    hudTextOverride = _input.ReadString ();
                    break;
                case 10:
                    diamondPercentExtra = _input.ReadIntZ ();
                    break;
                case 14:
                    infoDescriptionOverride = _input.ReadString ();
                    break;
                case 15:
                    countries = (CountryState[])_input.ReadObjects (typeof(CountryState));
                    break;
                case 16:
                    abTestGroup = _input.ReadString ();
                    break;
                case 17:
                    platformRequirements = _input.ReadStrings ();
                    break;
                case 18:
                    bundleDialogImage = (LiveImage)_input.ReadObject (typeof(LiveImage));
                    break;
                case 19:
                    shopImage = (LiveImage)_input.ReadObject (typeof(LiveImage));
                    break;
                case 100:
                    extensions = (StringKeyStringValuePair[])_input.ReadObjects (typeof(StringKeyStringValuePair));
                    break;
                default:
                    _input.Skip ();
                    break;
            }
        }

        /// <summary>
        /// Field 1 is written on every call; the others depend on their values. Example: a new
        /// instance left at its initializers writes fields 1, 15, 17 and 100 only, because the
        /// strings are empty, the numbers are 0 or -1, the status is unknown and the images are
        /// null.
        /// </summary>
        public override void Write (ProtoOutput _output)
        {
            _output.Write (1u, id);
            if (bundle != string.Empty)
                _output.Write (2u, bundle);
            if (startTime != 0uL)
                _output.Write (3u, startTime);
            if (endTime != 0uL)
                _output.Write (4u, endTime);
            if (liveStatus != LiveStatus.UnknownLiveStatus)
                _output.Write (5u, (uint)liveStatus);
            if (numberOfPurchasesAllowed != -1)
                _output.WriteZ (6u, numberOfPurchasesAllowed);
            if (!string.IsNullOrEmpty (nameOverride))
                _output.Write (7u, nameOverride);
            if (!string.IsNullOrEmpty (descriptionOverride))
                _output.Write (8u, descriptionOverride);
            if (!string.IsNullOrEmpty (hudTextOverride))
                _output.Write (9u, hudTextOverride);
            if (diamondPercentExtra != 0)
                _output.WriteZ (10u, diamondPercentExtra);
            if (!string.IsNullOrEmpty (infoDescriptionOverride))
                _output.Write (14u, infoDescriptionOverride);
            if (countries != null)
                _output.Write (15u, countries);
            if (!string.IsNullOrEmpty (abTestGroup))
                _output.Write (16u, abTestGroup);
            _output.Write (17u, platformRequirements);
            if (bundleDialogImage != null)
                _output.Write (18u, bundleDialogImage);
            if (shopImage != null)
                _output.Write (19u, shopImage);
            if (extensions != null)
                _output.Write (100u, extensions);
        }


        public TimeLimitedBundle ()
        {
        }

        /// <summary>
        /// Passes root to the RakshaItem base. Neither constructor sets any field beyond its
        /// initializer.
        /// </summary>
        public TimeLimitedBundle (RakshaRoot root) : base (root)
        {
        }
    }
}
