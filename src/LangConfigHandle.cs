/*
 * Exposes the language config as an ITranslator. Lookups go to the static Lang, keys come from the
 * loaded translation ids, and the interface's ConfigChanged forwards subscriptions to the handle's
 * own event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.langconfig;
using raksha;

public class LangConfigHandle : ConfigHandle<LangConfig>, ITranslator {

	public LangConfigHandle (RakshaRoot root) : base(root) {
	}

	public override string GetBakedResourcePath () {
		return base.GetBakedResourcePath().ToLower();
	}

	
	public string Tran (string id, Dictionary<string, string> replacements, string fallback) {
		return Lang.Tran(id, replacements, fallback);
	}
    
    public IEnumerable<string> GetKeys() {
        // Deferred LINQ query: Data is read when the result is enumerated, not when this returns.
        return Data.translations.Select(t => t.id);
    }
    
    public bool HasTran(string id) {
        return Lang.HasTran(id);
    }

    event Action ITranslator.ConfigChanged {
        add {
            ConfigChanged += value;
        }
        remove {
            ConfigChanged -= value;
        }
    }
}
