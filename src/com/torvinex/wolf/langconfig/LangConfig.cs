/*
 * Holds the language list and translations as two arrays and looks items up by id through caches
 * built on demand. Each lookup builds its cache on first use, or when IsValidFor rejects it for
 * the current array, and then answers from it. ReadKey and Write map the three fields to keys 1 to
 * 3, and both must keep the same numbers.
 */
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.langconfig {
	/// <summary>
	/// Translations and the languages they cover; a version tells the server which one the client
	/// holds.
	/// </summary>
	public class LangConfig : RakshaDatabase {
		[DefaultValue("")]
		public string version = string.Empty;
		public LanguageConfig[] languages = new LanguageConfig[0];
		public Translation[] translations = new Translation[0];

		public LangConfig() : base() {
		}

		public LangConfig(RakshaRoot root) : base(root) {
		}

		/// <summary>
		/// Filled by GetLanguageById rather than by the constructors or ReadKey. After languages is
		/// replaced, the IsValidFor check on the next lookup decides whether the cache is rebuilt.
		/// </summary>
		private ArrayByIdCache languagesById;

		public LanguageConfig GetLanguageById(string id) {
			object found = null;
			if (id != null) {
				if (languagesById == null || !languagesById.IsValidFor(languages)) {
					languagesById = new ArrayByIdCache(languages, languages.Length);
					foreach (LanguageConfig item in languages) {
						// Null entries are skipped so that item.id is never read from null, which
						// means such slots cannot be found.
						if (item != null) {
							languagesById[item.id] = item;
						}
					}
				}
				languagesById.TryGetValue(id, out found);
			}
			// A null id, or an id that no entry holds, leaves found null, and the as cast then
			// returns null instead of throwing.
			return found as LanguageConfig;
		}

		private ArrayByIdCache translationsById;

		public Translation GetTranslationById(string id) {
			object found = null;
			if (id != null) {
				if (translationsById == null || !translationsById.IsValidFor(translations)) {
					translationsById = new ArrayByIdCache(translations, translations.Length);
					foreach (Translation item in translations) {
						if (item != null) {
							translationsById[item.id] = item;
						}
					}
				}
				translationsById.TryGetValue(id, out found);
			}
			return found as Translation;
		}

		public override string GetVersion() {
			return version;
		}

		public override void SetVersion(string ver) {
			version = ver;
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1: version = _input.ReadString(); break;
				case 2: languages = (LanguageConfig[])_input.ReadObjects(typeof(LanguageConfig)); break;
				case 3: translations = (Translation[])_input.ReadObjects(typeof(Translation)); break;
				default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			if (!string.IsNullOrEmpty(version)) _output.Write(1, version);
			if (languages != null) _output.Write(2, languages);
			if (translations != null) _output.Write(3, translations);
		}
	}
}
