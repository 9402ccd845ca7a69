/*
 * Maps each contest type and stage type to the ContestStageBase subclass that handles it; the
 * static constructor fills this map once. Create finds the class for a contest's current stage and
 * instantiates it by reflection. It then calls Prep, so each handler starts with the contests,
 * template and stage it was built for.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;


public static class ContestHandlersMapping
{
    private static Dictionary<ContestType, Dictionary<ContestStageType, Type>> typeToStageToClass;

    static ContestHandlersMapping()
    {
        typeToStageToClass = new Dictionary<ContestType, Dictionary<ContestStageType, Type>>();

        Register<WarStageNone>(ContestType.War, ContestStageType.ContestStageUnknown);
        Register<WarStageWaiting>(ContestType.War, ContestStageType.ContestStageWaiting);
        Register<WarStagePre>(ContestType.War, ContestStageType.ContestStagePre);
        Register<WarStageInProgress>(ContestType.War, ContestStageType.ContestStageInProgress);
        Register<WarStagePost>(ContestType.War, ContestStageType.ContestStagePost);
        Register<WarStageFinished>(ContestType.War, ContestStageType.ContestStageFinished);

        Register<PersonalTournamentNone>(ContestType.PersonalTournament, ContestStageType.ContestStageUnknown);
        Register<PersonalTournamentInProgress>(ContestType.PersonalTournament, ContestStageType.ContestStageInProgress);
        Register<PersonalTournamentPost>(ContestType.PersonalTournament, ContestStageType.ContestStagePost);

        Register<KingdomLeagueNone>(ContestType.KingdomLeague, ContestStageType.ContestStageUnknown);
        Register<KingdomLeagueWaiting>(ContestType.KingdomLeague, ContestStageType.ContestStageWaiting);
        Register<KingdomLeagueInProgress>(ContestType.KingdomLeague, ContestStageType.ContestStageInProgress);
        Register<KingdomLeaguePost>(ContestType.KingdomLeague, ContestStageType.ContestStagePost);

        Register<EliteModeNone>(ContestType.EliteMode, ContestStageType.ContestStageUnknown);
        Register<EliteModeInProgress>(ContestType.EliteMode, ContestStageType.ContestStageInProgress);
        Register<EliteModePost>(ContestType.EliteMode, ContestStageType.ContestStagePost);
    }

    /// <summary>
    /// Writes into the stage map that Ensure returns for the contest type. Registering the same
    /// pair again replaces the earlier class.
    /// </summary>
    static void Register<T>(ContestType contestType, ContestStageType key) where T : ContestStageBase
    {
        var stageMap = typeToStageToClass.Ensure(contestType);
        stageMap[key] = typeof(T);
    }

    /// <summary>
    /// Falls back in two steps. A stage with no entry uses the type's ContestStageUnknown handler,
    /// so a PersonalTournament in ContestStageWaiting gets PersonalTournamentNone. A contest type
    /// with no entries gets ContestStageNone. Activator.CreateInstance needs each registered class
    /// to have a public parameterless constructor.
    /// </summary>
    public static ContestStageBase Create(UserContests contests, ContestType type, ContestStage stage, ContestTemplate contest = null)
    {
        ContestStageBase sa = null;
        if (typeToStageToClass.ContainsKey(type))
        {
            Type t;
            typeToStageToClass[type].TryGetValue(stage.type, out t);
            if (t != null)
                sa = (ContestStageBase)Activator.CreateInstance(t);
            else
            {
                if (typeToStageToClass[type].TryGetValue(ContestStageType.ContestStageUnknown, out t))
                    sa = (ContestStageBase)Activator.CreateInstance(t);
                else
                    sa = null;
            }
        }
        if (sa == null)
            sa = new ContestStageNone(type);
        // Prep runs for every result, including the ContestStageNone fallback.
        sa.Prep(contests, contest, stage);
        return sa;
    }
}
