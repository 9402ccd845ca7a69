/*
 * Declares the contracts that components implement: UI prompts and chat cells, loading, player and
 * alliance data transfer, requirement evaluation, translation, logging and mana exchange between
 * entities. Only signatures are given, so the order in which members are called is set by the
 * calling code, not here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.model;

public interface EntityInteractable
{
	bool PressedOnCanvasView();
}

public interface IActionPrompt
{
	void Set(ActionSequence sequence);
	bool TryRepopulate(ActionSequence sequence);
	void Close();
	bool BlocksDeployment();
	bool IsValid();
	bool GetsClosedByContextInvalidation();
	bool IsClosed();
}

public interface IAllianceComponent
{
	void PopulateFromTO(AllianceTO to);
	void PopulateToTO(AllianceTO to);
}

public interface IChatItem
{
	DateTime Timestamp { get; }
	/// <summary>
	/// Takes the pooled table and a cell index, like SATablePopulateCellHandle but with no item
	/// argument, since the chat item supplies itself.
	/// </summary>
	GameObject PopulateChatUi(SAPooledUITable table, int cellIndex);
	string GetBasicText();
	bool CanUseBbCode();
	string Id { get; }
	AllianceMembershipRequestTO membership { get; }
}

public interface ILoadable
{
	ICollection<ResourceHandle> GetRequiredResources();
	void OnLoadFinished();
}

public interface IManaDisplay
{
	int GetDisplayedMana();
	bool IsAlive();
}

public interface IManaParticleAnimator
{
	void ReleaseManaElement(ManaElement element);
}

public interface IPlayerComponent
{
	/// <summary>
	/// The interface puts no order on SetParent, PopulateFromTO and FinishedPopulatingFromTo; any
	/// order comes from the code that calls them.
	/// </summary>
	void SetParent(PlayerProfile profile);
	void PopulateToTO(PlayerTO to);
	void PopulateFromTO(PlayerTO to);
	void FinishedPopulatingFromTo();
	void Dispose();
}

public interface IPredicate
{
	bool Evaluate(RequirementContext context);
}

public interface IRequirementFailure
{
	string GetShortMessage(RequirementContext context);
}

public interface ISessionManaged
{
	void Update();
	void Dispose();
}

public interface ITestResult
{
	UnityTest.TestResultState ResultState { get; }
	string Message { get; }
	bool Executed { get; }
	string Name { get; }
	string FullName { get; }
	bool IsSuccess { get; }
	double Duration { get; }
	string StackTrace { get; }
}

public interface ITranslator
{
	event Action ConfigChanged;
	/// <summary>
	/// Takes a replacement map and a fallback string along with the id; HasTran lets callers check
	/// for an entry before relying on the fallback.
	/// </summary>
	string Tran(string id, Dictionary<string, string> replacements, string fallback);
	bool HasTran(string id);
	bool HasData { get; }
}

public interface IUIActionHandler
{
	void Close();
}

public interface Loggable
{
	void Init();
	void Log(params object[] objects);
	void Debug(params object[] objects);
	void Warn(params object[] objects);
	void Info(params object[] objects);
	/// <summary>
	/// Error and ErrorCh take an int code before the message objects, the kind of value that
	/// ErrorCodes and SharedErrorCodes define.
	/// </summary>
	void Error(int errorCode, params object[] objects);
	void LogCh(string channel, params object[] objects);
	void DebugCh(string channel, params object[] objects);
	void InfoCh(string channel, params object[] objects);
	void WarnCh(string channel, params object[] objects);
	void ErrorCh(string channel, int errorCode, params object[] objects);
}

public interface ManaAwareEntity
{
	event Action<int, TileEntity> ManaAdded;
	int Mana { get; }
	int MaxMana { get; }
	bool CanAbsorbMana(TileEntity giver, int mana);
	/// <summary>
	/// Receives the giver, the whole amount and the list of entities that share it, so how the
	/// amount is split is up to the implementation.
	/// </summary>
	void AbsorbMana(TileEntity giver, int totalManaAmount, List<ManaAwareEntity> shares);
}

public interface ManaAwareWorldComponent
{
	void GiveOffMana(TileEntity giver, int mana);
	void RegisterManaAware(ManaAwareEntity component);
	void UnregisterManaAware(ManaAwareEntity component);
}

public interface ManaDisplayable
{
	event Action ManaChanged;
	int Mana { get; }
	int MaxMana { get; }
}

public interface SATablePopulatable<FillType>
{
	void Populate(FillType data);
}

public interface SATablePopulatorInterface
{
	void Init();
	void PreUpdateCells();
}
