/*
 * Collects per-feature switches, each held as an array of EnvironmentBool records under its own
 * field number from 30 to 59, plus extensions at 200. ReadKey replaces a whole array when its
 * field arrives and skips numbers it does not know, including the gaps at 38, 52 and 56. Write
 * sends every array that is not null, empty ones included, so a freshly built object writes all 28
 * fields.
 */
using raksha;
using System.CodeDom;


namespace com.torvinex.wolf.config {
  public class FeatureConfig : RakshaItem {
    /// <summary>
    /// Wire field 30, the lowest number this class reads. Numbers below 30 are skipped.
    /// </summary>
    public EnvironmentBool[] facebookLoginIos = new EnvironmentBool[0];


    /// <summary>
    /// Wire field 31.
    /// </summary>
    public EnvironmentBool[] facebookLoginAndroid = new EnvironmentBool[0];


    /// <summary>
    /// Wire field 32.
    /// </summary>
    public EnvironmentBool[] googlePlayLoginIos = new EnvironmentBool[0];


    /// <summary>
    /// Wire field 33.
    /// </summary>
    public EnvironmentBool[] googlePlayLoginAndroid = new EnvironmentBool[0];


    /// <summary>
    /// Wire field 34.
    /// </summary>
    public EnvironmentBool[] eliteMode = new EnvironmentBool[0];


    /// <summary>
    /// Wire field 35.
    /// </summary>
    public EnvironmentBool[] gameCenterLoginIos = new EnvironmentBool[0];


    /// <summary>
    /// Wire field 36.
    /// </summary>
    public EnvironmentBool[] bundleTimelines = new EnvironmentBool[0];

    /// <summary>
    /// Wire field 37. The next field jumps to 39, and a 38 in the stream is skipped.
    /// </summary>
    public EnvironmentBool[] adxIos = new EnvironmentBool[0];


    /// <summary>
    /// Wire field 39.
    /// </summary>
    public EnvironmentBool[] allianceProjectContributionsCooldown = new EnvironmentBool[0];


    /// <summary>
    /// Wire field 40.
    /// </summary>
    public EnvironmentBool[] battleCameraTracking = new EnvironmentBool[0];


    /// <summary>
    /// Wire field 41.
    /// </summary>
    public EnvironmentBool[] notificationPrefs = new EnvironmentBool[0];


    /// <summary>
    /// Wire field 42.
    /// </summary>
    public EnvironmentBool[] userFingerprinting = new EnvironmentBool[0];


    /// <summary>
    /// Wire field 43.
    /// </summary>
    public EnvironmentBool[] goldHarvestBonusPerk = new EnvironmentBool[0];


    /// <summary>
    /// Wire field 44.
    /// </summary>
    public EnvironmentBool[] avatarsEnabled = new EnvironmentBool[0];


    /// <summary>
    /// Wire field 45.
    /// </summary>
    public EnvironmentBool[] delphineHonourTransfer = new EnvironmentBool[0];


    /// <summary>
    /// Wire field 46.
    /// </summary>
    public EnvironmentBool[] recordOngoingBattle = new EnvironmentBool[0];


    /// <summary>
    /// Wire field 47.
    /// </summary>
    public EnvironmentBool[] restoreOngoingBattle = new EnvironmentBool[0];


    /// <summary>
    /// Wire field 48.
    /// </summary>
    public EnvironmentBool[] leagueHoppingSimpleRules = new EnvironmentBool[0];


    /// <summary>
    /// Wire field 49.
    /// </summary>
    public EnvironmentBool[] noahPassAndroid = new EnvironmentBool[0];


    /// <summary>
    /// Wire field 50.
    /// </summary>
    public EnvironmentBool[] noahPassIos = new EnvironmentBool[0];


    /// <summary>
    /// Wire field 51. Number 52 is not used, so the next field is 53.
    /// </summary>
    public EnvironmentBool[] framptInputValidation = new EnvironmentBool[0];


    /// <summary>
    /// Wire field 53.
    /// </summary>
    public EnvironmentBool[] shareReplay = new EnvironmentBool[0];


    /// <summary>
    /// Wire field 54.
    /// </summary>
    public EnvironmentBool[] adjustTracking = new EnvironmentBool[0];


    /// <summary>
    /// Wire field 55. Number 56 is not used and is skipped on read.
    /// </summary>
    public EnvironmentBool[] disableIAPs = new EnvironmentBool[0];


    /// <summary>
    /// Wire field 57.
    /// </summary>
    public EnvironmentBool[] localyticsEnabled = new EnvironmentBool[0];


    /// <summary>
    /// Wire field 58.
    /// </summary>
    public EnvironmentBool[] timeLimitedBundleTest = new EnvironmentBool[0];


    /// <summary>
    /// Wire field 59, the highest of the switch fields.
    /// </summary>
    public EnvironmentBool[] pointsEventTest = new EnvironmentBool[0];

    /// <summary>
    /// Wire field 200, well apart from the 30 to 59 block, so switch numbers above 59 do not clash
    /// with it.
    /// </summary>
    public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];


    //
    // Constructors
    //
    public FeatureConfig()
    {
    }


    public FeatureConfig(RakshaRoot root)
      : base(root)
    {
    }


    //
    // Methods
    //
    protected override void ReadKey(int _key, ProtoInput _input)
    {
      // Each case casts the object array from ReadObjects to the field's array type. An incoming
      // field overwrites the previous array instead of merging with it.
      switch (_key) {
        case 30: {
          this.facebookLoginIos = (EnvironmentBool[])_input.ReadObjects(typeof(EnvironmentBool));
          break;
        }
        case 31: {
          this.facebookLoginAndroid = (EnvironmentBool[])_input.ReadObjects(typeof(EnvironmentBool));
          break;
        }
        case 32: {
          this.googlePlayLoginIos = (EnvironmentBool[])_input.ReadObjects(typeof(EnvironmentBool));
          break;
        }
        case 33: {
          this.googlePlayLoginAndroid = (EnvironmentBool[])_input.ReadObjects(typeof(EnvironmentBool));
          break;
        }
        case 34: {
          this.eliteMode = (EnvironmentBool[])_input.ReadObjects(typeof(EnvironmentBool));
          break;
        }
        case 35: {
          this.gameCenterLoginIos = (EnvironmentBool[])_input.ReadObjects(typeof(EnvironmentBool));
          break;
        }
        case 36: {
          this.bundleTimelines = (EnvironmentBool[])_input.ReadObjects(typeof(EnvironmentBool));
          break;
        }
        case 37: {
          this.adxIos = (EnvironmentBool[])_input.ReadObjects(typeof(EnvironmentBool));
          break;
        }
        case 39: {
          this.allianceProjectContributionsCooldown = (EnvironmentBool[])_input.ReadObjects(typeof(EnvironmentBool));
          break;
        }
        case 40: {
          this.battleCameraTracking = (EnvironmentBool[])_input.ReadObjects(typeof(EnvironmentBool));
          break;
        }
        case 41: {
          this.notificationPrefs = (EnvironmentBool[])_input.ReadObjects(typeof(EnvironmentBool));
          break;
        }
        case 42: {
          this.userFingerprinting = (EnvironmentBool[])_input.ReadObjects(typeof(EnvironmentBool));
          break;
        }
        case 43: {
          this.goldHarvestBonusPerk = (EnvironmentBool[])_input.ReadObjects(typeof(EnvironmentBool));
          break;
        }
        case 44: {
          this.avatarsEnabled = (EnvironmentBool[])_input.ReadObjects(typeof(EnvironmentBool));
          break;
        }
        case 45: {
          this.delphineHonourTransfer = (EnvironmentBool[])_input.ReadObjects(typeof(EnvironmentBool));
          break;
        }
        case 46: {
          this.recordOngoingBattle = (EnvironmentBool[])_input.ReadObjects(typeof(EnvironmentBool));
          break;
        }
        case 47: {
          this.restoreOngoingBattle = (EnvironmentBool[])_input.ReadObjects(typeof(EnvironmentBool));
          break;
        }
        case 48: {
          this.leagueHoppingSimpleRules = (EnvironmentBool[])_input.ReadObjects(typeof(EnvironmentBool));
          break;
        }
        case 49: {
          this.noahPassAndroid = (EnvironmentBool[])_input.ReadObjects(typeof(EnvironmentBool));
          break;
        }
        case 50: {
          this.noahPassIos = (EnvironmentBool[])_input.ReadObjects(typeof(EnvironmentBool));
          break;
        }
        case 51: {
          this.framptInputValidation = (EnvironmentBool[])_input.ReadObjects(typeof(EnvironmentBool));
          break;
        }
        case 53: {
          this.shareReplay = (EnvironmentBool[])_input.ReadObjects(typeof(EnvironmentBool));
          break;
        }
        case 54: {
          this.adjustTracking = (EnvironmentBool[])_input.ReadObjects(typeof(EnvironmentBool));
          break;
        }
        case 55: {
          this.disableIAPs = (EnvironmentBool[])_input.ReadObjects(typeof(EnvironmentBool));
          break;
        }
        case 57: {
          this.localyticsEnabled = (EnvironmentBool[])_input.ReadObjects(typeof(EnvironmentBool));
          break;
        }
        case 58: {
          this.timeLimitedBundleTest = (EnvironmentBool[])_input.ReadObjects(typeof(EnvironmentBool));
          break;
        }
        case 59: {
          this.pointsEventTest = (EnvironmentBool[])_input.ReadObjects(typeof(EnvironmentBool));
          break;
        }
        case 200: {
          this.extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair));
          break;
        }
        // Unlisted numbers such as 38, 52 and 56 land here, and their data is dropped on read.
        default: {
          _input.Skip();
          break;
        }
      } // END switch
    } // end ReadKey()


    /// <summary>
    /// Fields go out in the same ascending order as ReadKey's cases. A null array is left out, and
    /// a reader then keeps the empty array from its initializer.
    /// </summary>
    public override void Write(ProtoOutput _output)
    {
      if (this.facebookLoginIos != null)
        _output.Write(30, this.facebookLoginIos);
      if (this.facebookLoginAndroid != null)
        _output.Write(31, this.facebookLoginAndroid);
      if (this.googlePlayLoginIos != null)
        _output.Write(32, this.googlePlayLoginIos);
      if (this.googlePlayLoginAndroid != null)
        _output.Write(33, this.googlePlayLoginAndroid);
      if (this.eliteMode != null)
        _output.Write(34, this.eliteMode);
      if (this.gameCenterLoginIos != null)
        _output.Write(35, this.gameCenterLoginIos);
      if (this.bundleTimelines != null)
        _output.Write(36, this.bundleTimelines);
      if (this.adxIos != null)
        _output.Write(37, this.adxIos);
      if (this.allianceProjectContributionsCooldown != null)
        _output.Write(39, this.allianceProjectContributionsCooldown);
      if (this.battleCameraTracking != null)
        _output.Write(40, this.battleCameraTracking);
      if (this.notificationPrefs != null)
        _output.Write(41, this.notificationPrefs);
      if (this.userFingerprinting != null)
        _output.Write(42, this.userFingerprinting);
      if (this.goldHarvestBonusPerk != null)
        _output.Write(43, this.goldHarvestBonusPerk);
      if (this.avatarsEnabled != null)
        _output.Write(44, this.avatarsEnabled);
      if (this.delphineHonourTransfer != null)
        _output.Write(45, this.delphineHonourTransfer);
      if (this.recordOngoingBattle != null)
        _output.Write(46, this.recordOngoingBattle);
      if (this.restoreOngoingBattle != null)
        _output.Write(47, this.restoreOngoingBattle);
      if (this.leagueHoppingSimpleRules != null)
        _output.Write(48, this.leagueHoppingSimpleRules);
      if (this.noahPassAndroid != null)
        _output.Write(49, this.noahPassAndroid);
      if (this.noahPassIos != null)
        _output.Write(50, this.noahPassIos);
      if (this.framptInputValidation != null)
        _output.Write(51, this.framptInputValidation);
      if (this.shareReplay != null)
        _output.Write(53, this.shareReplay);
      if (this.adjustTracking != null)
        _output.Write(54, this.adjustTracking);
      if (this.disableIAPs != null)
        _output.Write(55, this.disableIAPs);
      if (this.localyticsEnabled != null)
        _output.Write(57, this.localyticsEnabled);
      if (this.timeLimitedBundleTest != null)
        _output.Write(58, this.timeLimitedBundleTest);
      if (this.pointsEventTest != null)
        _output.Write(59, this.pointsEventTest);
      // Extensions are written last, under 200, after all switch fields.
      if (this.extensions != null)
        _output.Write(200, this.extensions);
    } // end Write()


  } // end class FeatureConfig : RakshaItem
} // end namespace com.torvinex.wolf.config
