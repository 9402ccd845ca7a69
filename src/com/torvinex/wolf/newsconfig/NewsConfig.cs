/*
 * Holds the news feed's stories and a version string as a database root, and looks up stories by
 * id. GetStoryById builds an id index over the stories array on first use and rebuilds it whenever
 * the cache reports it no longer matches that array. GetStoriesList resolves a batch of ids
 * through the same lookup.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.wolf.newsconfig
{
	public class NewsConfig : RakshaDatabase
	{
		public NewsFeedStory[] stories = new NewsFeedStory[0];
		[DefaultValue("")]
		public string version = string.Empty;

		private ArrayByIdCache storiesById;

		public NewsFeedStory GetStoryById(string id)
		{
			object found;
			if(id != null) {
				// The index is rebuilt when it has not been created yet or when IsValidFor rejects
				// the current stories array.
				if(storiesById == null || !storiesById.IsValidFor(stories)) {
					storiesById = new ArrayByIdCache(stories, stories.Length);
					{
						NewsFeedStory __item;
						var n  = 0;
						var l  = stories.Length;
						for (; n < l; ++n) {
							__item = stories[n];
							// Null entries in the stories array are skipped, so they never reach
							// the index.
							if(__item != null) {
								storiesById[__item.id] = __item;
							}
						}
					}
				}
				storiesById.TryGetValue(id, out found);
			} else {
				found = null;
			}
			// A null id yields null without building or touching the index.
			return found as NewsFeedStory;
		}
		public NewsFeedStory[] GetStoriesList(string[] ids)
		{
			// The result has one slot per requested id, in the same order, filled from back to
			// front. A null or unknown id leaves null at its position, and a null ids array throws
			// on the Length access.
			var l  = ids.Length;
			var res  = new NewsFeedStory[l];
			--l;
			for ( ;l >= 0; --l) {
				res[l] = GetStoryById(ids[l]);
			}
			return res;
		}

		public override string GetVersion()
		{
			return this.version;
		}
		
		public override void SetVersion(string ver)
		{
			this.version = ver;
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch(_key) {
			case 1: stories = (NewsFeedStory[])_input.ReadObjects(typeof(NewsFeedStory)); break;
			case 100: version = _input.ReadString(); break;
			default:_input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			if(this.stories != null) { _output.Write(1, this.stories); }
			if(!string.IsNullOrEmpty(this.version)) { _output.Write(100, this.version); }
		}
	}
}
