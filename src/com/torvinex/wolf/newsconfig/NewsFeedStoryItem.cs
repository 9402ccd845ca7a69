/*
 * Holds one language version of a story's texts, images and call-to-action actions, along with an
 * optional code of another language it inherits from. Reading and writing use matching keys.
 * enabled sits at key 7 even though it is declared first, and keys 8 and 10 through 19 are not
 * read and go to Skip. Every string is omitted when it is empty.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.wolf.newsconfig
{
	public class NewsFeedStoryItem : RakshaItem
	{
		[DefaultValue(false)]
		public bool enabled;

		[DefaultValue("")]
		public string languageCode = string.Empty;

		[DefaultValue("")]
		public string inheritLanguageCode = string.Empty;

		[DefaultValue("")]
		public string headerText = string.Empty;

		[DefaultValue("")]
		public string bodyText = string.Empty;

		[DefaultValue("")]
		public string thumbnailText = string.Empty;

		[DefaultValue("")]
		public string callToActionButtonText = string.Empty;

		public com.torvinex.wolf.config.BaseAction[] ctaActions = new com.torvinex.wolf.config.BaseAction[0];

		[DefaultValue("")]
		public string storyImageUrl = string.Empty;

		[DefaultValue("")]
		public string thumbnailImageUrl = string.Empty;

		public NewsFeedStoryItem() : base() {
		}

		public NewsFeedStoryItem(RakshaRoot root) : base(root) {
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch(_key) {
			case 1: languageCode = _input.ReadString(); break;
			case 2: inheritLanguageCode = _input.ReadString(); break;
			case 3: headerText = _input.ReadString(); break;
			case 4: bodyText = _input.ReadString(); break;
			case 5: thumbnailText = _input.ReadString(); break;
			case 6: callToActionButtonText = _input.ReadString(); break;
			case 7: enabled = _input.ReadBool(); break;
			// As in NewsFeedStory, the actions are built by BaseAction.ReadAndCreate, so each
			// element's concrete object comes from that factory.
			case 9: ctaActions = (com.torvinex.wolf.config.BaseAction[])_input.ReadObjects(typeof(com.torvinex.wolf.config.BaseAction), com.torvinex.wolf.config.BaseAction.ReadAndCreate); break;
			case 20: storyImageUrl = _input.ReadString(); break;
			case 21: thumbnailImageUrl = _input.ReadString(); break;
			default:_input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			if(!string.IsNullOrEmpty(this.languageCode)) { _output.Write(1, this.languageCode); }
			if(!string.IsNullOrEmpty(this.inheritLanguageCode)) { _output.Write(2, this.inheritLanguageCode); }
			if(!string.IsNullOrEmpty(this.headerText)) { _output.Write(3, this.headerText); }
			if(!string.IsNullOrEmpty(this.bodyText)) { _output.Write(4, this.bodyText); }
			if(!string.IsNullOrEmpty(this.thumbnailText)) { _output.Write(5, this.thumbnailText); }
			if(!string.IsNullOrEmpty(this.callToActionButtonText)) { _output.Write(6, this.callToActionButtonText); }
			// enabled is written only when true, so a disabled item carries no key 7 and reads
			// back as false.
			if(this.enabled) { _output.Write(7, this.enabled); }
			// ctaActions is written whenever the array is non-null, even when it is empty.
			if(this.ctaActions != null) { _output.Write(9, this.ctaActions); }
			// The image URLs sit at keys 20 and 21, separate from the text keys 1 through 6.
			if(!string.IsNullOrEmpty(this.storyImageUrl)) { _output.Write(20, this.storyImageUrl); }
			if(!string.IsNullOrEmpty(this.thumbnailImageUrl)) { _output.Write(21, this.thumbnailImageUrl); }
		}
	}
}
