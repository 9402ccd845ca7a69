/*
 * Reads and writes a family of world event types that share one base class. Each subtype stores
 * its own fields in a nested message under its own key: 5 game, 6 entity, 7 evaluate context, 8
 * deploy, 9 mana change, 10 building complete, 11 tick and 12 back from battle. ReadAndCreate
 * scans ahead for the first of those keys, builds the matching subtype, rewinds the stream and
 * reads the whole object into it. A private _rwself flag in each subtype tells ReadKey and Write
 * whether they are handling the outer message or the nested one.
 */
using UnityEngine;
using raksha;

using JsonFx.Json;
using System.ComponentModel;

namespace com.torvinex.wolf.config {
	public class WorldEvent : RakshaItem, DerivedRakshaItem {
		
		public WorldEvent() : base () {}
		
		public WorldEvent(RakshaRoot root) : base (root) {}
		
		/// <summary>
		/// Keys 5 to 12 each hold a nested message that is read into this same object; any other
		/// key is skipped.
		/// </summary>
		protected override void ReadKey (int _key, ProtoInput _input)
		{
			switch (_key) {
				
				case 5:
					_input.ReadObject (this);
					break;
				case 6:
					_input.ReadObject (this);
					break;
				case 7:
					_input.ReadObject (this);
					break;
				case 8:
					_input.ReadObject (this);
					break;
				case 9:
					_input.ReadObject (this);
					break;
				case 10:
					_input.ReadObject (this);
					break;
				case 11:
					_input.ReadObject (this);
					break;
				case 12:
					_input.ReadObject (this);
					break;

				default:
					_input.Skip ();
					break;
			}
		}
		
		/// <summary>
		/// Factory passed to ReadObjects. The first subtype key found decides the type, so a
		/// message holding key 8 and then key 5 becomes a WorldDeployEvent.
		/// </summary>
		public static WorldEvent ReadAndCreate(ProtoInput _input) {
			// Marks the current position so the scan below can be undone before the real read.
			ProtoInput.CheckpointItem _cp = _input.StartCheckPoint();
			
			WorldEvent _worldevent = null;
			// Loops until a subtype is chosen or the field header is 0, skipping any non-subtype
			// key along the way.
			while (_worldevent == null) {
				int _key = _input.ReadFieldHeader();
				if (_key == 0) { // EOF
					break;
				}
				switch(_key) {
					
					case 5:
						_worldevent = new WorldGameEvent();
						break;
					case 6:
						_worldevent = new WorldEntityEvent();
						break;
					case 7:
						_worldevent = new EvaluateContextEvent();
						break;
					case 8:
						_worldevent = new WorldDeployEvent();
						break;
					case 9:
						_worldevent = new WorldManaChangeEvent();
						break;
					case 10:
						_worldevent = new WorldBuildingCompleteEvent();
						break;
					case 11:
						_worldevent = new WorldTickEvent();
						break;
					case 12:
						_worldevent = new WorldBackFromBattleEvent();
						break;

					default:
						_input.Skip();
						break;
				}
			}
			
			// If no subtype key was found, it falls back to a plain WorldEvent, which has no
			// fields of its own.
			if (_worldevent == null) {
				_worldevent = new WorldEvent();
			}
			
			// Rewinds to the checkpoint so that ReadObject sees every field, including the one the
			// scan already consumed.
			_input.RestoreCheckpoint(_cp);
			_input.ReadObject(_worldevent);

			return _worldevent;
		}

		/// <summary>
		/// The base has no fields to write; each subtype calls it before writing its nested
		/// message.
		/// </summary>
		public override void Write(ProtoOutput _output) {
		}

	}
	
	/// <summary>
	/// Carries the new mana as an IntRange under key 1 of its nested message at key 9.
	/// </summary>
	public class WorldManaChangeEvent : WorldEvent {
		[DefaultValue(null)]
		public IntRange newMana;
		
		/// <summary>
		/// True only while this object is reading or writing its own nested message. It is set just
		/// before the recursive call and cleared right after, so the next outer key is handled as
		/// outer again.
		/// </summary>
		private bool _rwself;
		
		public WorldManaChangeEvent() {
		}
		
		public WorldManaChangeEvent(RakshaRoot root) : base(root) {
		}
		
		/// <summary>
		/// On the outer pass, key 9 sets _rwself and reads the nested message back into this
		/// object. The recursive ReadKey calls then take the first branch and treat key 1 as
		/// newMana. Other outer keys go to WorldEvent.ReadKey.
		/// </summary>
		protected override void ReadKey (int _key, ProtoInput _input)
		{
			if (_rwself) {
				switch (_key) {
					case 1:
						newMana = (IntRange)_input.ReadObject (typeof(IntRange));
						break;
					default:
						_input.Skip ();
						break;
				}
			}
			
			else if (_key == 9) {
				_rwself = true;
				_input.ReadObject(this);
				_rwself = false;
			}
			
			else {
				base.ReadKey(_key, _input);
			}
		}
		
		/// <summary>
		/// The outer call writes the base, then writes this object under key 9 with _rwself set.
		/// That re-enters Write and takes the else branch to emit key 1, so the result is key 9
		/// wrapping key 1.
		/// </summary>
		public override void Write(ProtoOutput _output) {
			if (!_rwself) {
				base.Write(_output);
				_rwself = true;
				_output.Write(9, this);
				_rwself = false;
			}
			
			else {
				if (newMana != null) {
					_output.Write (1, newMana);
				}
			}
		}

	}
	
	/// <summary>
	/// Has no fields of its own: the nested message at key 10 only marks the type, and any keys
	/// inside it are skipped.
	/// </summary>
	public class WorldBuildingCompleteEvent : WorldEvent {
		
		
		private bool _rwself;
		
		public WorldBuildingCompleteEvent() {
		}
		
		public WorldBuildingCompleteEvent(RakshaRoot root) : base(root) {
		}
		
		protected override void ReadKey (int _key, ProtoInput _input)
		{
			if (_rwself) {
				switch (_key) {
					default:
						_input.Skip ();
						break;
				}
			}
			
			else if (_key == 10) {
				_rwself = true;
				_input.ReadObject(this);
				_rwself = false;
			}
			
			else {
				base.ReadKey(_key, _input);
			}
		}
		
		/// <summary>
		/// With no fields, the nested call writes nothing, which leaves an empty message under key
		/// 10.
		/// </summary>
		public override void Write(ProtoOutput _output) {
			if (!_rwself) {
				base.Write(_output);
				_rwself = true;
				_output.Write(10, this);
				_rwself = false;
			}
		}

	}
	
	/// <summary>
	/// Nested message at key 12 holding one field, won, under key 1.
	/// </summary>
	public class WorldBackFromBattleEvent : WorldEvent {
		[DefaultValue(false)]
		public bool won;
		
		private bool _rwself;
		
		public WorldBackFromBattleEvent() {
		}
		
		public WorldBackFromBattleEvent(RakshaRoot root) : base(root) {
		}
		
		protected override void ReadKey (int _key, ProtoInput _input)
		{
			if (_rwself) {
				switch (_key) {
					case 1:
						won = _input.ReadBool ();
						break;
					default:
						_input.Skip ();
						break;
				}
			}
			
			else if (_key == 12) {
				_rwself = true;
				_input.ReadObject(this);
				_rwself = false;
			}
			
			else {
				base.ReadKey(_key, _input);
			}
		}
		
		public override void Write(ProtoOutput _output) {
			if (!_rwself) {
				base.Write(_output);
				_rwself = true;
				_output.Write(12, this);
				_rwself = false;
			}
			
			else {
				// false is the default, so a lost battle yields an empty message under key 12.
				if (won) {
					_output.Write (1, won);
				}
			}
		}

	}
	
	/// <summary>
	/// Nested message at key 6 holding the event type under key 1 and an EntitySelector object
	/// under key 2.
	/// </summary>
	public class WorldEntityEvent : WorldEvent {
		[DefaultValue(EntityEventType.Killed)]
		public EntityEventType type;
		[DefaultValue(null)]
		public EntitySelector selector;
		
		private bool _rwself;
		
		public WorldEntityEvent() {
		}
		
		public WorldEntityEvent(RakshaRoot root) : base(root) {
		}
		
		protected override void ReadKey (int _key, ProtoInput _input)
		{
			if (_rwself) {
				switch (_key) {
					case 1:
						// The enum is read as unsigned and cast through int, matching the uint
						// cast in Write.
						type = (EntityEventType)((int)_input.ReadUint ());
						break;
					case 2:
						selector = (EntitySelector)_input.ReadObject (typeof(EntitySelector));
						break;
					default:
						_input.Skip ();
						break;
				}
			}
			
			else if (_key == 6) {
				_rwself = true;
				_input.ReadObject(this);
				_rwself = false;
			}
			
			else {
				base.ReadKey(_key, _input);
			}
		}
		
		public override void Write(ProtoOutput _output) {
			if (!_rwself) {
				base.Write(_output);
				_rwself = true;
				_output.Write(6, this);
				_rwself = false;
			}
			
			else {
				// Killed is left out. On reading, a missing key 1 leaves type at the field's
				// initial value.
				if (type!=EntityEventType.Killed) {
					_output.Write (1, (uint)type);
				}
				if (selector != null) {
					_output.Write (2, selector);
				}
			}
		}

	}
	
	/// <summary>
	/// Nested message at key 8 holding isSpell under key 1, deployId under key 2 and worldBound
	/// under key 3.
	/// </summary>
	public class WorldDeployEvent : WorldEvent {
		[DefaultValue(BooleanOrDontCare.False)]
		public BooleanOrDontCare isSpell;
		[DefaultValue("")]
		public string deployId = string.Empty;
		[DefaultValue(false)]
		public bool worldBound;
		
		private bool _rwself;
		
		public WorldDeployEvent() {
		}
		
		public WorldDeployEvent(RakshaRoot root) : base(root) {
		}
		
		/// <summary>
		/// Uses the same two-pass scheme as WorldManaChangeEvent, with key 8 as the wrapper key.
		/// </summary>
		protected override void ReadKey (int _key, ProtoInput _input)
		{
			if (_rwself) {
				switch (_key) {
					case 1:
						isSpell = (BooleanOrDontCare)((int)_input.ReadUint ());
						break;
					case 2:
						deployId = _input.ReadString ();
						break;
					case 3:
						worldBound = _input.ReadBool ();
						break;
					default:
						_input.Skip ();
						break;
				}
			}
			
			else if (_key == 8) {
				_rwself = true;
				_input.ReadObject(this);
				_rwself = false;
			}
			
			else {
				base.ReadKey(_key, _input);
			}
		}
		
		public override void Write(ProtoOutput _output) {
			if (!_rwself) {
				base.Write(_output);
				_rwself = true;
				_output.Write(8, this);
				_rwself = false;
			}
			
			else {
				// Each of the three fields is dropped when it equals its default: False, the empty
				// string and false.
				if (isSpell!=BooleanOrDontCare.False) {
					_output.Write (1, (uint)isSpell);
				}
				if (!string.IsNullOrEmpty(deployId)) {
					_output.Write (2, deployId);
				}
				if (worldBound) {
					_output.Write (3, worldBound);
				}
			}
		}

	}
	
	/// <summary>
	/// Like WorldBuildingCompleteEvent, it has no fields; only the key 11 wrapper marks the type.
	/// </summary>
	public class WorldTickEvent : WorldEvent {
		
		
		private bool _rwself;
		
		public WorldTickEvent() {
		}
		
		public WorldTickEvent(RakshaRoot root) : base(root) {
		}
		
		protected override void ReadKey (int _key, ProtoInput _input)
		{
			if (_rwself) {
				switch (_key) {
					default:
						_input.Skip ();
						break;
				}
			}
			
			else if (_key == 11) {
				_rwself = true;
				_input.ReadObject(this);
				_rwself = false;
			}
			
			else {
				base.ReadKey(_key, _input);
			}
		}
		
		/// <summary>
		/// The nested call writes nothing, so the output is an empty message under key 11.
		/// </summary>
		public override void Write(ProtoOutput _output) {
			if (!_rwself) {
				base.Write(_output);
				_rwself = true;
				_output.Write(11, this);
				_rwself = false;
			}
		}

	}
	
	/// <summary>
	/// Nested message at key 5 holding a WorldGameEventType under key 1.
	/// </summary>
	public class WorldGameEvent : WorldEvent {
		[DefaultValue(WorldGameEventType.Init)]
		public WorldGameEventType type;
		
		private bool _rwself;
		
		public WorldGameEvent() {
		}
		
		public WorldGameEvent(RakshaRoot root) : base(root) {
		}
		
		protected override void ReadKey (int _key, ProtoInput _input)
		{
			if (_rwself) {
				switch (_key) {
					case 1:
						type = (WorldGameEventType)((int)_input.ReadUint ());
						break;
					default:
						_input.Skip ();
						break;
				}
			}
			
			else if (_key == 5) {
				_rwself = true;
				_input.ReadObject(this);
				_rwself = false;
			}
			
			else {
				base.ReadKey(_key, _input);
			}
		}
		
		public override void Write(ProtoOutput _output) {
			if (!_rwself) {
				base.Write(_output);
				_rwself = true;
				_output.Write(5, this);
				_rwself = false;
			}
			
			else {
				// Init is omitted on write, the same way the other subtypes drop their default
				// enum values.
				if (type!=WorldGameEventType.Init) {
					_output.Write (1, (uint)type);
				}
			}
		}

	}
	
	/// <summary>
	/// A marker type whose nested message at key 7 is empty; keys found inside it are skipped.
	/// </summary>
	public class EvaluateContextEvent : WorldEvent {
		
		
		private bool _rwself;
		
		public EvaluateContextEvent() {
		}
		
		public EvaluateContextEvent(RakshaRoot root) : base(root) {
		}
		
		protected override void ReadKey (int _key, ProtoInput _input)
		{
			if (_rwself) {
				switch (_key) {
					default:
						_input.Skip ();
						break;
				}
			}
			
			else if (_key == 7) {
				_rwself = true;
				_input.ReadObject(this);
				_rwself = false;
			}
			
			else {
				base.ReadKey(_key, _input);
			}
		}
		
		public override void Write(ProtoOutput _output) {
			if (!_rwself) {
				base.Write(_output);
				_rwself = true;
				_output.Write(7, this);
				_rwself = false;
			}
		}

	}
	
}
