/*
 * Groups the data for one battle replay: player inputs, troops, a random seed, used boost ids,
 * surviving buildings and several level and version numbers. It is converted to and from raksha's
 * field-numbered form. ReadKey fills members by number and skips 3, 6, 10 and any other unlisted
 * number. Write leaves out zero numbers and null arrays but sends boostsUsed on every call.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.wolf.model
{
    public class BattleReplayTO : ProtoItem
    {
        public PlayerInputTO[] inputs = new PlayerInputTO[0];

        public BattleTroopTO[] troops = new BattleTroopTO[0];

        /// <summary>
        /// A seed of 0 is left out and reads back as 0, so a zero seed and an unsent seed cannot be
        /// told apart.
        /// </summary>
        [DefaultValue(0)]
        public int randomSeed;

        public string[] boostsUsed = new string[0];

        [DefaultValue(0)]
        public int roostLevel;

        [DefaultValue(0)]
        public int configVersion;

        public SurvivingBuildingTO[] survivingBuildings = new SurvivingBuildingTO[0];

        [DefaultValue(0)]
        public int engineVersion;

        /// <summary>
        /// The arrays are read as nested objects of their element types. A repeated key replaces
        /// the earlier array, because each case assigns the field.
        /// </summary>
        protected override void ReadKey (int _key, ProtoInput _input)
        {
            int key = _key;
            switch (key) {
                case 1:
                    this.inputs = (PlayerInputTO[])_input.ReadObjects (typeof(PlayerInputTO));
                    break;
                case 2:
                    this.troops = (BattleTroopTO[])_input.ReadObjects (typeof(BattleTroopTO));
                    break;
                case 4:
                    this.randomSeed = (_input.ReadInt ());
                    break;
                case 5:
                    this.boostsUsed = (_input.ReadStrings ());
                    break;
                case 7:
                    this.roostLevel = (_input.ReadInt ());
                    break;
                case 8:
                    this.configVersion = (_input.ReadInt ());
                    break;
                case 9:
                    this.survivingBuildings = (SurvivingBuildingTO[])_input.ReadObjects (typeof(SurvivingBuildingTO));
                    break;
                case 11:
                    this.engineVersion = (_input.ReadInt ());
                    break;
                default:
                    _input.Skip ();
                    break;
            }
        }

        public override void Write (ProtoOutput _output)
        {
            if (this.inputs != null)
                _output.Write (1u, this.inputs);
            if (this.troops != null)
                _output.Write (2u, this.troops);
            if (this.randomSeed != 0)
                _output.Write (4u, this.randomSeed);
            // Sent with no null check, unlike the other arrays.
            _output.Write (5u, this.boostsUsed);
            if (this.roostLevel != 0)
                _output.Write (7u, this.roostLevel);
            if (this.configVersion != 0)
                _output.Write (8u, this.configVersion);
            if (this.survivingBuildings != null)
                _output.Write (9u, this.survivingBuildings);
            // A version of 0 is left out, as are roostLevel and configVersion at 0.
            if (this.engineVersion != 0)
                _output.Write (11u, this.engineVersion);
        }


        public BattleReplayTO ()
        {
        }
    }
}
