/*
 * Carries campaign-map state for a client context: the campaign id, resolved on demand to a
 * CampaignGroup through GameConfig, plus the current and selected level names. All three strings
 * are stored nested under key 11, the key ClientContext.ReadAndCreate maps to this type, and each
 * is left out of the output while empty.
 */
using System;

using raksha;
using JsonFx;
using JsonFx.Json;
using System.ComponentModel;

namespace com.torvinex.wolf.config
{
    public class CampaignMapContext : ClientContext
    {
        
        //  CampaignGroup
        [JsonIgnore]
        public CampaignGroup campaign {
            get
            {
                // The group is fetched again only when _IsPropertyDirty flags the cached value
                // against campaign_id; otherwise the cached object is returned as is.
                if( _IsPropertyDirty( _campaign, campaign_id ) )
                {
                    _campaign = GetDb<GameConfig>().GetCampaignGroupById(campaign_id);
                }
                return _campaign;
            }
        }
        private CampaignGroup _campaign = null;
        private bool _rwself;
                
        [DefaultValue( "" )]
        public string campaign_id = string.Empty;	       //  s1
        [DefaultValue( "" )]
        public string currentLevel = string.Empty;	       //  s2
        [DefaultValue( "" )]
        public string selectedLevel = string.Empty;	       //  s3

        public CampaignMapContext()
        {
        }

        public CampaignMapContext( RakshaRoot root ) : base( root )
        {
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            if(_rwself)
            {
                switch( _key )
                {
                    case 1:        //  RakshaReadType.String
                        campaign_id = _input.ReadString();
                        break;
                    case 2:        //  RakshaReadType.String
                        currentLevel = _input.ReadString();
                        break;
                    case 3:        //  RakshaReadType.String
                        selectedLevel = _input.ReadString();
                        break;
                    default:
                        _input.Skip();
                        break;
                }
            }
            else if ( _key == 11 )
            {
                _rwself = true;
                _input.ReadObject(this);
                _rwself = false;
            }
            else
            {
                base.ReadKey( _key, _input );
            }
        }

        public override void Write( ProtoOutput _output )
        {
            // The outer pass writes the base fields and then nests this object under key 11. While
            // the flag is set, a Write call on this object takes the else branch and emits keys 1
            // to 3 instead, and the flag is cleared again afterwards.
            if(!_rwself)
            {
                // Call base.
                base.Write( _output );

                // Serialise this derived class
                _rwself = true;
                _output.Write( 11, this );
                _rwself = false;
            }
            else
            {
                if(!string.IsNullOrEmpty(campaign_id))
                {
                    _output.Write(1,campaign_id);
                }
                if(!string.IsNullOrEmpty(currentLevel))
                {
                    _output.Write(2,currentLevel);
                }
                if(!string.IsNullOrEmpty(selectedLevel))
                {
                    _output.Write(3,selectedLevel);
                }
            }
        }
    }
}
