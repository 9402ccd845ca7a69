/*
 * Gathers a player's full state for the keyed stream: profile, village layout, extra profile data,
 * alliance, donated troops, a membership request, troop levels, inventory, SNS preference, stats,
 * played campaign groups, completed quests and claimed tutorial gift ids. ReadKey maps each of
 * thirteen keys onto one field and skips the rest, including the gaps at 3 to 5, 8 to 10, 13 to 14
 * and 18. Write walks the fields in key order and leaves out any null object or array.
 */
using raksha;
using System.ComponentModel;
using com.torvinex.wolf.model;
using com.torvinex.wolf.config;

namespace com.torvinex.wolf.model {
public class PlayerTO : ProtoItem {
    public const int KEY_PROFILE = 1;
    public const int KEY_VILLAGE_LAYOUT = 2;
    public const int KEY_PROFILE_EXTRA = 6;
    public const int KEY_ALLIANCE = 7;
    public const int KEY_TROOP_DONATIONS = 11;
    public const int KEY_MEMBERSHIP_REQUEST = 12;
    public const int KEY_TROOP_LEVELS = 15;
    public const int KEY_INVENTORY_COLLECTION = 16;
    public const int KEY_SNS_PREFERENCE = 17;
    public const int KEY_STATS = 19;
    public const int KEY_CAMPAIGN_GROUPS = 20;
    public const int KEY_COMPLETED_QUESTS = 21;
    public const int KEY_CLAIMED_TUTORIAL_GIFTS_ID = 22;
    /// <summary>
    /// Every nested object defaults to null and is then left off. For example, a newly built player
    /// with only the profile set writes key 1 plus the empty arrays under keys 11, 19, 20, 21 and
    /// 22, and nothing else.
    /// </summary>
    [DefaultValueAttribute(null)]
    public ProfileTO profile;
    [DefaultValueAttribute(null)]
    public VillageLayout villageLayout;
    [DefaultValueAttribute(null)]
    public ProfileExtraTO profileExtra;
    [DefaultValueAttribute(null)]
    public AllianceTO alliance;
    /// <summary>
    /// Array fields start empty rather than null, so a player decoded without these keys still
    /// exposes zero-length arrays. Write sends those empty arrays, since it tests only for null.
    /// </summary>
    public TroopDonationTO[] donatedTroops = new TroopDonationTO[0];
    [DefaultValueAttribute(null)]
    public AllianceMembershipRequestTO membershipRequest;
    [DefaultValueAttribute(null)]
    public TroopLevelsTO troopLevels;
    [DefaultValueAttribute(null)]
    public InventoryCollectionTO inventory;
    [DefaultValueAttribute(null)]
    public SnsPreferenceTO snsPreference;
    public StatTO[] stats = new StatTO[0];
    public PlayedCampaignGroupTO[] campaignGroups = new PlayedCampaignGroupTO[0];
    public CompletedQuestTO[] completedQuests = new CompletedQuestTO[0];
    public string[] claimedTutorialGiftIds = new string[0];
    public PlayerTO()
    {
    }

    protected override void ReadKey(int _key, ProtoInput _input)
    {
        switch (_key) {
        case KEY_PROFILE:
            profile = (ProfileTO)_input.ReadObject(typeof(ProfileTO));
            break;
        case KEY_VILLAGE_LAYOUT:
            villageLayout = (VillageLayout)_input.ReadObject(typeof(VillageLayout));
            break;
        case KEY_PROFILE_EXTRA:
            profileExtra = (ProfileExtraTO)_input.ReadObject(typeof(ProfileExtraTO));
            break;
        case KEY_ALLIANCE:
            alliance = (AllianceTO)_input.ReadObject(typeof(AllianceTO));
            break;
        case KEY_TROOP_DONATIONS:
            donatedTroops = (TroopDonationTO[])_input.ReadObjects(typeof(TroopDonationTO));
            break;
        case KEY_MEMBERSHIP_REQUEST:
            membershipRequest = (AllianceMembershipRequestTO)_input.ReadObject(typeof(AllianceMembershipRequestTO));
            break;
        case KEY_TROOP_LEVELS:
            troopLevels = (TroopLevelsTO)_input.ReadObject(typeof(TroopLevelsTO));
            break;
        case KEY_INVENTORY_COLLECTION:
            inventory = (InventoryCollectionTO)_input.ReadObject(typeof(InventoryCollectionTO));
            break;
        case KEY_SNS_PREFERENCE:
            snsPreference = (SnsPreferenceTO)_input.ReadObject(typeof(SnsPreferenceTO));
            break;
        case KEY_STATS:
            stats = (StatTO[])_input.ReadObjects(typeof(StatTO));
            break;
        case KEY_CAMPAIGN_GROUPS:
            campaignGroups = (PlayedCampaignGroupTO[])_input.ReadObjects(typeof(PlayedCampaignGroupTO));
            break;
        case KEY_COMPLETED_QUESTS:
            completedQuests = (CompletedQuestTO[])_input.ReadObjects(typeof(CompletedQuestTO));
            break;
        case KEY_CLAIMED_TUTORIAL_GIFTS_ID:
            // Gift ids arrive as a string array read in one call, unlike the object arrays, which
            // go through ReadObjects with an element type.
            claimedTutorialGiftIds = _input.ReadStrings();
            break;
        default:
            _input.Skip();
            break;
        }
    }

    public override void Write(ProtoOutput _output)
    {
        if (profile != null) {
            _output.Write((uint)KEY_PROFILE, profile);
        }
        if (villageLayout != null) {
            _output.Write((uint)KEY_VILLAGE_LAYOUT, villageLayout);
        }
        if (profileExtra != null) {
            _output.Write((uint)KEY_PROFILE_EXTRA, profileExtra);
        }
        if (alliance != null) {
            _output.Write((uint)KEY_ALLIANCE, alliance);
        }
        if (donatedTroops != null) {
            _output.Write((uint)KEY_TROOP_DONATIONS, donatedTroops);
        }
        if (membershipRequest != null) {
            _output.Write((uint)KEY_MEMBERSHIP_REQUEST, membershipRequest);
        }
        if (troopLevels != null) {
            _output.Write((uint)KEY_TROOP_LEVELS, troopLevels);
        }
        if (inventory != null) {
            _output.Write((uint)KEY_INVENTORY_COLLECTION, inventory);
        }
        if (snsPreference != null) {
            _output.Write((uint)KEY_SNS_PREFERENCE, snsPreference);
        }
        if (stats != null) {
            _output.Write((uint)KEY_STATS, stats);
        }
        if (campaignGroups != null) {
            _output.Write((uint)KEY_CAMPAIGN_GROUPS, campaignGroups);
        }
        if (completedQuests != null) {
            _output.Write((uint)KEY_COMPLETED_QUESTS, completedQuests);
        }
        // The gift ids are handed to the writer with no null test, the only field treated this
        // way. The empty-array initializer means a newly built player holds a non-null value here.
        _output.Write((uint)KEY_CLAIMED_TUTORIAL_GIFTS_ID, claimedTutorialGiftIds);
    }
}
}
