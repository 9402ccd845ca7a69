/*
 * Holds per-entity settings such as radius, name, tags, threat and targeting offsets. It also has
 * a feedback layer, resolved from feedbackLayer_id and cached until _IsPropertyDirty returns true.
 * Write skips fields that equal their declared defaults, and ReadKey reads keys 1 to 11 and 100
 * back into the same fields.
 */
using System.ComponentModel;

namespace com.torvinex.wolf.config
{
    public class EntityCommonTemplate: raksha.RakshaItem
    {
		[DefaultValue("")]
		public string id = string.Empty;
		[DefaultValue(0f)]
		public float physicalRadius;
		[DefaultValue("")]
		public string name = string.Empty;
		
		public string[] tags = new string[0];
		
		[DefaultValue("")]
		public string description = string.Empty;
		
		/// <summary>
		/// The default is 1, not 0. Write omits threat only when it equals 1f, so a threat of 1 is
		/// absent from the output and comes back as 1 from the initializer.
		/// </summary>
		[DefaultValue(1f)]
		public float threat = 1f;

		[DefaultValue("")]
		public string soundKey = string.Empty;
		/// <summary>
		/// The default is the string "default", which is what the feedbackLayer lookup receives
		/// when no key 8 was read.
		/// </summary>
		[DefaultValue("default")]
		public string feedbackLayer_id = "default";

		FeedbackLayer _feedbackLayer;

		public EntityCommonTemplate()
		{
		}

		public EntityCommonTemplate(raksha.RakshaRoot root) : base(root)
		{
		}

		[JsonFx.Json.JsonIgnore]
		public FeedbackLayer feedbackLayer
		{
			get
			{
				if (_IsPropertyDirty(_feedbackLayer, feedbackLayer_id))
				{
					_feedbackLayer = GetDb<GameConfig>().GetFeedbackLayerById(feedbackLayer_id);
				}
				return _feedbackLayer;
			}
		}
		
		[DefaultValue(0f)]
		public float projectileTargetHeight;
		[DefaultValue(0f)]
		public float targetDistDiff;
		[DefaultValue(0f)]
		public float targetDistMod;
		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		public override void Write(raksha.ProtoOutput _output)
		{
			if(!string.IsNullOrEmpty(id)) _output.Write(1, id);
			if(physicalRadius!=0f) _output.Write(2, physicalRadius);
			// name and description are compared with string.Empty instead of IsNullOrEmpty, so an
			// empty string is skipped and any other value, including null, passes the check.
			if(name!=string.Empty) _output.Write(3, name);
			// tags is written on every call, with no emptiness check.
			_output.Write(4, tags);
			if(description!=string.Empty) _output.Write(5, description);
			if(threat!=1f) _output.Write(6, threat);
			if(!string.IsNullOrEmpty(soundKey)) _output.Write(7, soundKey);
			// An empty id is written too, so a reload does not restore "default".
			if(feedbackLayer_id != null) _output.Write(8, feedbackLayer_id);
			if(projectileTargetHeight!=0f) _output.Write(9, projectileTargetHeight);
			if(targetDistDiff!=0f) _output.Write(10, targetDistDiff);
			if(targetDistMod!=0f) _output.Write(11, targetDistMod);
			if(extensions!=null) _output.Write(100, extensions);
		
		}

		protected override void ReadKey(int _key, raksha.ProtoInput _input)
		{
			switch(_key)
			{
				case 1: id = _input.ReadString(); break;
				case 2: physicalRadius = _input.ReadFloat(); break;
				case 3: name = _input.ReadString(); break;
				case 4: tags = _input.ReadStrings(); break;
				case 5: description = _input.ReadString(); break;
				case 6: threat = _input.ReadFloat(); break;
				case 7: soundKey = _input.ReadString(); break;
				case 8: feedbackLayer_id = _input.ReadString(); break;
				case 9: projectileTargetHeight = _input.ReadFloat(); break;
				case 10: targetDistDiff = _input.ReadFloat(); break;
				case 11: targetDistMod = _input.ReadFloat(); break;
				case 100: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
				default: _input.Skip(); break;
			}
		}


    }

}
