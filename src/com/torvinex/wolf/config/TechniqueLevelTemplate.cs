/*
 * Describes one level of a technique: its level number, the experience and steps needed to reach
 * it, resource costs, a stat value, an optional cast modifier and a power boost, serialized as
 * keys 2 to 9.
 */
using System.ComponentModel;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config {
	public class TechniqueLevelTemplate : RakshaItem {
		
		[DefaultValue(0L)]
		public uint level; // 2

		[DefaultValue(0L)]
		public uint xpToReach; // 3

		public Resource[] costsPerSparkToReach = new Resource[0]; // 4

		[DefaultValue(0f)]
		public float statValue; // 5

		[DefaultValue(null)]
		public CastModifier modifier = null; // 6

		[DefaultValue(0L)]
		public uint stepsToReach; // 7

		public Resource[] costsPerStep = new Resource[0]; // 8

		[DefaultValue(0f)]
		public float offensivePowerBoost; // 9

		public TechniqueLevelTemplate() : base() {
		}

		public TechniqueLevelTemplate( RakshaRoot root ): base(root) {
		}

		#region Non serialized properties

		#endregion

		/// <summary>
		/// Key 1 has no case here, so it is skipped like any key outside 2 to 9.
		/// </summary>
		protected override void ReadKey( int _key, ProtoInput _input ) {
			switch( _key ) {
				case 2: // level
					level = _input.ReadUint();
					break;
				case 3: // xpToReach
					xpToReach = _input.ReadUint();
					break;
				case 4: // costsPerSparkToReach
					costsPerSparkToReach = (Resource[]) _input.ReadObjects( typeof(Resource) );
					break;
				case 5: // statValue
					statValue = _input.ReadFloat();
					break;
				case 6: // modifier
					modifier = (CastModifier) _input.ReadObject( typeof(CastModifier) );
					break;
				case 7: // stepsToReach
					stepsToReach = _input.ReadUint();
					break;
				case 8: // costsPerStep
					costsPerStep = (Resource[]) _input.ReadObjects( typeof(Resource) );
					break;
				case 9: // offensivePowerBoost
					offensivePowerBoost = _input.ReadFloat();
					break;
				default:
					_input.Skip();
					break;
			}
		}
	
		/// <summary>
		/// Numbers are written only when non-zero, and the modifier and resource arrays only when
		/// non-null, so an empty array is still passed to the writer. Anything left out reads back
		/// as zero, as null for the modifier, and as the empty initial array for the costs, so a
		/// null array comes back as an empty one.
		/// </summary>
		public override void Write( ProtoOutput _output ) {
			if ( level != default(uint) ) {
				_output.Write( 2, level );
			}
			if ( xpToReach != default(uint) ) {
				_output.Write( 3, xpToReach );
			}
			if ( costsPerSparkToReach != null ) {
				_output.Write( 4, costsPerSparkToReach );
			}
			if ( statValue != default(float) ) {
				_output.Write( 5, statValue );
			}
			if ( modifier != null ) {
				_output.Write( 6, modifier );
			}
			if ( stepsToReach != default(uint) ) {
				_output.Write( 7, stepsToReach );
			}
			if ( costsPerStep != null ) {
				_output.Write( 8, costsPerStep );
			}
			if ( offensivePowerBoost != default(float) ) {
				_output.Write( 9, offensivePowerBoost );
			}
		}
	}
}
