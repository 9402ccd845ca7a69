using System;
using System.Linq;
using System.Security.Cryptography;
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config
{
	/**
	 * Source parts/types/quest
	 * 
	 * Quest templates describe quests that are visible on the client side and that can
	 * be completed by the player. A single quest can contain multiple stages which are
	 * unlocked when the player completes one stage.
	 *
	 * Quest: 1, Stages: 4
	 * 
	 * * Act I - *
	 *                                                START
	 * ... (1) This is the first stage of this quest ...  |
	 * ......... (2) ......................................|
	 * .............. (3) ....................(4) ... (5)  FINISH
	 * 
	 * If a quest has more then 1 starting point or more then 1 final goal then a 'minor'
	 * quest is created that completes the quest. This process repeats for 3 levels deep.
	 *
	 * The following example has 9 stages over 3 levels of requirements:
	 *
	 * * Act II - *
	 *  __________      ___________        _________
	 * | 1        |    | 2         |      | 3       |
	 * | 1.1      |    | 2.1       |      | 3.1     |
	 * | 1.1.1    |___ | 2.1.1     |      | 3.1.1   |
	 * |          |    |           |      |         |
	 * | 1.2      |    | 2.2       |      | 3.2     |
	 * | 1.2.1<.1.1>__>| 2.1.1.2.1.--o--.>| 3.2.1   |
	 * | 1.2.2    |    | 2.2.1     |      | 3.2.2   |
	 * |__________|    |...........|      |_________|
	 *
	 * @locale  en_US 
	 * Quest
	 * @locale_end
	 * 
	 * @prog_uc_ut_tabs CLIENT SERVER TOOLS EDITOR
	 */
	
	public class QuestTemplate : RakshaItem, DerivedRakshaItem
	{
		public QuestTemplate()
		{}
		

		public QuestTemplate(RakshaRoot root) : base(root)
		{}
		
		/**
		 * Source parts/types/quest/id
		 * 
		 * The unique name of the quest. Any kind of reference to this quest will use this identifier.
		 * 
		 * @locale  en_US 
		 * Unique ID
		 * @locale_end
		 * 
		 * @prog_uc_ut_tabs CLIENT SERVER TOOLS EDITOR
		 * @example 
		 * naboo_01_finished
		 */
		[DefaultValue("")]
		public string id = String.Empty;
		
		/**
		 * Source parts/types/quest/name
		 * 
		 * The illustrated title shown on the client side. Generally this is references an entry in
		 * the locale tables for translation.
		 * 
		 * @locale  en_US 
		 * Title
		 * @locale_end
		 * 
		 * @uc_ut_tabs CLIENT TOOLS EDITOR
		 * @example 
		 * my_collection_of_sebulbas
		 */
		[DefaultValue("")]
		public string name = String.Empty;
		
		/**
		 * Source parts/types/quest/desc
		 * 
		 * The client side description of this quest. Generally this shows the in-world purpose
		 * of the task such as 'Help the locals of ... to get rid of invasion of ...'
		 * 
		 * @locale  en_US 
		 * Description
		 * @locale_end
		 * 
		 * @uc_ut_tabs CLIENT TOOLS EDITOR
		 */
		[DefaultValue("")]
		public string desc = String.Empty;
		
		/**
		 * Source parts/types/quest/sortOrder
		 * 
		 * When a quest are shown the are ordered by this sort order. The larger the number
		 * the further down in the list the quest will show.
		 * 
		 * @locale  en_US 
		 * Sort order
		 * @locale_end
		 * @default 0
		 * @min 0
		 * @max null
		 * 
		 * @uc_ut_tabs CLIENT TOOLS EDITOR
		 */
		[DefaultValue(0)]
		public int sortOrder;
		
		/**
		 * Source parts/types/quest/rewards
		 * 
		 * A list of rewards that happens when the quest is completed.
		 * 
		 * This key is overridden for entity templates
		 * 
		 * @locale  en_US 
		 * Rewards
		 * @locale_end
		 * 
		 * @uc_ut_tabs CLIENT TOOLS EDITOR
		 */
		public BaseReward[] rewards = new BaseReward[0];
		
		/**
		 * Source parts/types/quest/tag
		 * 
		 * To distinguish different types of quests use a tag to categorize it. It can be
		 * displayed on the client side too, in bigger projects use constants. Leave it empty
		 * for default color.
		 * 
		 * @locale  en_US 
		 * Tag
		 * @locale_end
		 * 
		 * @uc_ut_tabs CLIENT TOOLS EDITOR
		 * @example 
		 * main_quest
		 */
		[DefaultValue("")]
		public string tag = String.Empty;
		
		/**
		 * Source parts/types/quest/hidden
		 * 
		 * When set a quest is will not show on the quest log to the player. Hidden quest usually
		 * do not have visible stages either and have 'performance' requirements which are certain
		 * states of the client or the so-called debug state.
		 * 
		 * @locale  en_US 
		 * Hidden
		 * @locale_end
		 * 
		 * @default false
		 * 
		 * @uc_ut_tabs CLIENT TOOLS EDITOR
		 */
		[DefaultValue(false)]
		public bool hidden;
		
		/**
		 * Source parts/types/quest/showActions
		 * 
		 * A list of actions to executed when this quest shows up in the quest log, or the page carousel
		 * on a profile.
		 * A show action is usually used to clear delta values to empty or reset values.
		 * Client side will repeatedly show this quest and execute this action if it isn't hidden once.
		 * It is recommended to set hidden to true, if you use show actions on an quest.
		 * Actions are executed only on client side.
		 * 
		 * @locale  en_US 
		 * Show actions
		 * @locale_end
		 * 
		 * @uc_ut_tabs CLIENT TOOLS EDITOR
		 * @example 
		 * [{"type":"com.torvinex.action.StatusInfoDeltaSet", "statusInfo_id":"quest_win_death_ray_delta", "statusInfoValue":{"number":0}}]
		 */
		public BaseAction[] showActions = new BaseAction[0];
		
		/**
		 * Source parts/types/quest/icon
		 * 
		 * An icon ID that is displayed for this quest which has an asset in the same database.
		 * 
		 * @locale  en_US 
		 * Icon
		 * @locale_end
		 * 
		 * @prog_uc_ut_tabs CLIENT TOOLS EDITOR
		 * @prog_newline
		 * @example 
		 * build_infantery_01
		 */
		[DefaultValue("")]
		public string icon_id = String.Empty;
		[JsonIgnore]
		public UnityAsset icon {
			get {
				if (_IsPropertyDirty(_icon, icon_id)) {
					_icon = GetDb<GameConfig>().GetUnityAssetById(icon_id);
				}
				return _icon;
			}
		}
		private UnityAsset _icon;	
		
		/**
		 * Source parts/types/quest/upgradePath
		 * 
		 * The upgrade path of this quest for upgradable quests
		 * 
		 * @locale  en_US 
		 * Upgrade path
		 * @locale_end
		 * 
		 * @prog_uc_ut_tabs CLIENT TOOLS EDITOR SERVER
		 * @prog_newline
		 */
		[DefaultValue("")]
		public string upgradePath = String.Empty;		
		/**
		 * Source parts/types/quest/googlePlayId
		 * 
		 * The leaderboard unique ID to use for this quest.
		 * This must be set if there is a trophy reward for the quest.
		 * @locale  en_US 
		 * Google Play ID
		 * @locale_end
		 * 
		 * @uc_ut_tabs CLIENT TOOLS EDITOR
		 */
		public EnvironmentString[] googlePlayId = new EnvironmentString[0];
		
		/**
		 *  Game Center ID
		 * 
		 *  The leaderboard unique ID to use for this quest.
		 *  This must be set if there is a trophy reward for the quest.
		 *  @example
		 *  storyline_complete
		 */
		public EnvironmentString[] gameCenterId = new EnvironmentString[0];
		
		/**
		 * Source parts/types/quest/abGroups
		 * 
		 * The ab group ids which receive this quest.
		 * Usually this property is used in combination with profile/abGroups and profiles are filled with recipes dynamically.
		 * 
		 * @locale  en_US 
		 * AB groups ids
		 * @locale_end
		 * 
		 * @uc_ut_tabs TOOLS EDITOR
		 * @example 
		 * [0, 1, 2]
		 */
		public uint[] abGroups = new uint[0];

		/**
		 * Source parts/types/quest/showSwitch
		 * 
		 * If set, overrides any show switch or tutorial switch assigned to the quest or any piece of functionality in the client.
		 * 		
		 * @locale  en_US 
		 * Show switch
		 * @locale_end
		 * 
		 * @uc_ut_tabs CLIENT SERVER TOOLS EDITOR
		 * @prog_newline
		 * @default tutorialfinished
		 */
		[DefaultValue("tutorialfinished")]
		public string showSwitch_id = "tutorialfinished";
		[JsonIgnore]
		public PlayerSwitch showSwitch {
			get {
				if (_IsPropertyDirty(_showSwitch, showSwitch_id)) {
					_showSwitch = GetDb<GameConfig>().GetPlayerSwitcheById(showSwitch_id);
				}
				return _showSwitch;
			}
		}
		private PlayerSwitch _showSwitch;
		
		
			
		/**	
		 * Source parts/types/quest/showRequirement
		 * 
		 * If there is a show requirement the quest is shown only when the player meets that requirement and that requirement
		 * is not evaluated in the server (the same way as RequirementQuest can be evaluated to false on the server and will give the rewards 'falesly'),
		 * client is obligated to show the quest. 
		 * 
		 * @locale  en_US 
		 * Show requirement
		 * @locale_end
		 * 
		 * @uc_ut_tabs CLIENT SERVER TOOLS EDITOR
		 * 
		 * @default ""
		 * 
		 * @editor_tooltip NOT YET IMPLEMENTED IN SERVER
		 */
		[DefaultValue("")]
		public string showRequirement_id = String.Empty;
		[JsonIgnore]
		public RequirementTemplate showRequirement {
			get {
				if (_IsPropertyDirty(_showRequirement, showRequirement_id)) {
					_showRequirement = GetDb<GameConfig>().GetRequirementById(showRequirement_id);
				}
				return _showRequirement;
			}
		}
		private RequirementTemplate _showRequirement;
		
		/**
		 *  Data
		 *  
		 *  Any data that you might need for this lements
		 *  @example
		 *  Upgrade = Minor
		 */
		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];
		//
		// Code
		//
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key) {
			case 1:  
				id = _input.ReadString(); 
				break;
			case 2:  
				name = _input.ReadString(); 
				break;
			case 3:  
				desc = _input.ReadString(); 
				break;
			case 4:  
				sortOrder = _input.ReadIntZ(); 
				break;
			case 5:  
				rewards = (BaseReward[])_input.ReadObjects(typeof(BaseReward), BaseReward.ReadAndCreate); 
				break;
			case 6:  
				tag = _input.ReadString(); 
				break;
			case 7:  
				hidden = _input.ReadBool(); 
				break;
			case 8:  
				showActions = (BaseAction[])_input.ReadObjects(typeof(BaseAction), BaseAction.ReadAndCreate); 
				break;
			case 9:  
				icon_id = _input.ReadString(); 
				break;
			case 10:  
				// Key 10 is the nested block owned by RequirementQuest; a plain QuestTemplate
				// reads it into itself, where each inner key is dispatched back through this same
				// switch.
				_input.ReadObject(this); 
				break;
			case 11:  
				upgradePath = _input.ReadString(); 
				break;
			case 12:  
				googlePlayId = (EnvironmentString[])_input.ReadObjects(typeof(EnvironmentString)); 
				break;
			case 13:  
				gameCenterId = (EnvironmentString[])_input.ReadObjects(typeof(EnvironmentString)); 
				break;
			case 14:  
				abGroups = _input.ReadUints(); 
				break;
			case 15:  
				showSwitch_id = _input.ReadString(); 
				break;
			case 16:  
				showRequirement_id = _input.ReadString(); 
				break;

			case 100:
				extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair));
				break;
			default: 
				_input.Skip(); 
				break;
			}
		}
		/// <summary>
		/// This picks the concrete class before reading: it scans the top-level headers and chooses
		/// RequirementQuest if key 10 is present, otherwise QuestTemplate.
		/// </summary>
		public static QuestTemplate ReadAndCreate(ProtoInput _input)
		{
			// The checkpoint lets the scan look ahead and then rewind, so the chosen object still
			// reads the record from its first field.
			ProtoInput.CheckpointItem _checkpoint = _input.StartCheckPoint();
			QuestTemplate _template = null;
			while (_template == null) {
				int _header = _input.ReadFieldHeader();
				// A header of 0 marks the end of the record; reaching it without seeing key 10
				// falls back to the plain template.
				if (_header == 0) {
					break;
				}
				switch (_header) {
				case 10:  
					{ 
						_template = new RequirementQuest();
						// continue ends the loop, because _template is now set, and avoids
						// skipping key 10's payload; the rewind below makes that harmless.
						continue;
					}
				}
				_input.Skip();
			}
			if (_template == null) {
				_template = new QuestTemplate();
			}
			_input.RestoreCheckpoint(_checkpoint);
			_input.ReadObject(_template);
			return _template;
		}

		public override void Write(ProtoOutput _output)
		{
			if (!String.IsNullOrEmpty(id)) {
				_output.Write(1u, id);
			}
			// Here name and desc are compared against the empty string rather than null-checked,
			// so a null name is passed to the writer rather than skipped.
			if (name != String.Empty) {
				_output.Write(2u, name);
			}
			if (desc != String.Empty) {
				_output.Write(3u, desc);
			}
			if (sortOrder != 0) {
				_output.WriteZ(4u, sortOrder);
			}
			if (rewards != null) {
				_output.Write(5u, rewards);
			}
			if (!String.IsNullOrEmpty(tag)) {
				_output.Write(6u, tag);
			}
			if (hidden != false) {
				_output.Write(7u, hidden);
			}
			if (showActions != null) {
				_output.Write(8u, showActions);
			}
			if (!String.IsNullOrEmpty(icon_id)) {
				_output.Write(9u, icon_id);
			}
			if (!String.IsNullOrEmpty(upgradePath)) {
				_output.Write(11u, upgradePath);
			}
			if (googlePlayId != null) {
				_output.Write(12u, googlePlayId);
			}
			if (gameCenterId != null) {
				_output.Write(13u, gameCenterId);
			}
			// abGroups is always written, even when empty.
			_output.Write(14u, abGroups);
			// showSwitch_id defaults to "tutorialfinished", so it is written even when empty;
			// an omitted value would make a reload restore the default.
			if (showSwitch_id != null) {
				_output.Write(15u, showSwitch_id);
			}
			if (!String.IsNullOrEmpty(showRequirement_id)) {
				_output.Write(16u, showRequirement_id);
			}
			if (extensions != null) {
                _output.Write(100u, extensions);
            }
		}
	}
	
	/**
	 * A quest that is view-only meaning that visibility and claiming is determined by the requirement.
	 * The quest is claimed on the client side only, but cannot be claimed again, neither server nor client
	 * will mark it as completed.
	 * 
	 * @prog_uc_ut_tabs CLIENT SERVER TOOLS EDITOR  
	 */
	public class RequirementQuest : QuestTemplate
	{
		public RequirementQuest()
		{}
		
		public RequirementQuest(RakshaRoot root) : base(root)
		{}
		 
		/**
		 * Source parts/types/questRequirement/requirement
		 * 
		 * The requirement to visual check.
		 * 
		 * @locale  en_US 
		 * Requirement
		 * @locale_end
		 * 
		 * @prog_uc_ut_tabs CLIENT SERVER TOOLS EDITOR
		 */
		[DefaultValue("")]
		public string requirement_id = String.Empty;
		[JsonIgnore]
		public RequirementTemplate requirement {
			get {
				if (_IsPropertyDirty(_requirement, requirement_id)) {
					_requirement = GetDb<GameConfig>().GetRequirementById(requirement_id);
				}
				return _requirement;
			}
		}
		private RequirementTemplate _requirement;
		
		private bool _rwself = false;

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			// While _rwself is set, keys come from inside the key-10 block, where key 1 means
			// requirement_id rather than the quest id.
			if (_rwself) {
				switch (_key) {
				case 1:  
					requirement_id = _input.ReadString(); 
					break;
				default: 
					_input.Skip(); 
					break;
				}
			} else if (_key == 10) {
				// The flag marks the nested read and must be reset afterwards so that the
				// following outer keys go to the base class.
				_rwself = true;
				_input.ReadObject(this); 
				_rwself = false;
			} else {
				base.ReadKey(_key, _input);
			}
		}
		
		public override void Write(ProtoOutput _output)
		{
			// The outer pass writes every QuestTemplate field first, then the requirement as a
			// nested key-10 object; the key-10 block is what ReadAndCreate detects to recreate
			// this subclass.
			if (!_rwself) {
				base.Write(_output);
				_rwself = true;
				_output.Write(10u, this); 
				_rwself = false;
			} else if (!String.IsNullOrEmpty(requirement_id)) {
				_output.Write(1u, requirement_id);
			}
		}
	}
}
