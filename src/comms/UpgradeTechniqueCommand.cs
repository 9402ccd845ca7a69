/*
 * Upgrades a troop's technique. Execute records the technique level and step, runs Apply on the
 * shared TroopLevelTO, then records the level and step again. HandleMocked runs Apply alone,
 * without building a request.
 */
using UnityEngine;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;

namespace comms
{
	class UpgradeTechniqueCommand : WolfServiceCommand
    {
		private TroopLevelTO troopLevel;

		public static void CreateAndEnqueue(TroopLevelTO troopLevel)
		{
			UpgradeTechniqueCommand command = new UpgradeTechniqueCommand { troopLevel = troopLevel };
			Session.Instance.Network.Enqueue(command);
		}

        protected override void Execute(WolfServiceReq req)
        {
            req.upgradeTechnique = new ReqUpgradeTechnique
            {
                techniqueLevelBefore = troopLevel.techniqueLevel,
                stepsBefore = troopLevel.techniqueStep,
                troopId = troopLevel.troopId
            };

            // The before values are read above and the after values below from the same object, so
            // any change Apply makes to troopLevel shows as the difference between them.
            Apply();

            req.upgradeTechnique.techniqueLevelAfter = troopLevel.techniqueLevel;
            req.upgradeTechnique.stepsAfter = troopLevel.techniqueStep;
        }

        internal override void HandleMocked() { Apply(); }

        void Apply()
        {
            Session.Instance.Profile.Troops.ApplyUpgradeTechnique(troopLevel);
        }
    }
}
