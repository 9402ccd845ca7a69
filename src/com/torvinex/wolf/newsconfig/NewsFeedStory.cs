/*
 * Describes one news feed story and converts it to and from keyed fields. Its call-to-action
 * actions, language items and key/value extensions are nested as repeated objects. The time fields
 * use ReadLongZ and WriteZ rather than the plain long calls, so both sides must use the Z variants
 * for keys 4, 5, 10 and 11.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.wolf.newsconfig
{
	public class NewsFeedStory : RakshaItem
	{
		[DefaultValue("")]
		public string id = string.Empty;

		/// <summary>
		/// status defaults to Draft, and Write omits it only at Draft, so a Draft story carries no
		/// key 2 and reads back as Draft from the initializer.
		/// </summary>
		[DefaultValue(NewsFeedStoryStatus.Draft)]
		public NewsFeedStoryStatus status = NewsFeedStoryStatus.Draft;

		[DefaultValue("")]
		public string template = string.Empty;

		[DefaultValue(0L)]
		public long startTime;

		[DefaultValue(0L)]
		public long endTime;

		[DefaultValue(false)]
		public bool pinned;

		[DefaultValue(false)]
		public bool popup;

		public com.torvinex.wolf.config.BaseAction[] ctaActions = new com.torvinex.wolf.config.BaseAction[0];

		[DefaultValue(0L)]
		public long createdAt;

		[DefaultValue(0L)]
		public long lastEditedAt;

		[DefaultValue("")]
		public string notes = string.Empty;

		public NewsFeedStoryItem[] items = new NewsFeedStoryItem[0];

		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		public NewsFeedStory() : base() {
		}

		public NewsFeedStory(RakshaRoot root) : base(root) {
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch(_key) {
			case 1: id = _input.ReadString(); break;
			case 2: status = (NewsFeedStoryStatus)_input.ReadUint(); break;
			case 4: startTime = _input.ReadLongZ(); break;
			case 5: endTime = _input.ReadLongZ(); break;
			case 6: template = _input.ReadString(); break;
			case 7: pinned = _input.ReadBool(); break;
			case 8: popup = _input.ReadBool(); break;
			// Actions are created through BaseAction.ReadAndCreate rather than by the array type
			// alone, so each element's object comes from that factory.
			case 9: ctaActions = (com.torvinex.wolf.config.BaseAction[])_input.ReadObjects(typeof(com.torvinex.wolf.config.BaseAction), com.torvinex.wolf.config.BaseAction.ReadAndCreate); break;
			case 10: createdAt = _input.ReadLongZ(); break;
			case 11: lastEditedAt = _input.ReadLongZ(); break;
			case 13: notes = _input.ReadString(); break;
			case 14: items = (NewsFeedStoryItem[])_input.ReadObjects(typeof(NewsFeedStoryItem)); break;
			// Extensions use key 1000, well apart from the other keys. Keys 3 and 12 are not read
			// and go to Skip.
			case 1000: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
			default:_input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			if(!string.IsNullOrEmpty(this.id)) { _output.Write(1, this.id); }
			if(this.status != NewsFeedStoryStatus.Draft) { _output.Write(2, (uint)this.status); }
			if(this.startTime != 0L) { _output.WriteZ(4, this.startTime); }
			if(this.endTime != 0L) { _output.WriteZ(5, this.endTime); }
			// template is compared against string.Empty rather than checked with IsNullOrEmpty, so
			// a null template would still be passed to the writer.
			if(this.template != string.Empty) { _output.Write(6, this.template); }
			if(this.pinned) { _output.Write(7, this.pinned); }
			if(this.popup) { _output.Write(8, this.popup); }
			if(this.ctaActions != null) { _output.Write(9, this.ctaActions); }
			if(this.createdAt != 0L) { _output.WriteZ(10, this.createdAt); }
			if(this.lastEditedAt != 0L) { _output.WriteZ(11, this.lastEditedAt); }
			if(!string.IsNullOrEmpty(this.notes)) { _output.Write(13, this.notes); }
			if(this.items != null) { _output.Write(14, this.items); }
			// Each nested array is written whenever it is non-null, even when it is empty.
			if(this.extensions != null) { _output.Write(1000, this.extensions); }
		}
	}
}
