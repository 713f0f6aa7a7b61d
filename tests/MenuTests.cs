/*
 * Checks MenuManager transitions, the yes/no message box and skipping the tutorial. Menus are
 * children of a "UI Root" object, created inactive and named as ActivateMenu looks them up.
 * RecordingMenu counts ActivationComplete calls, so a test can see when activation finished. The
 * constructor wipes the data folder and clears the statics of the menu manager, message box and
 * tutorial manager. Tests advance frames with Engine.Step and Engine.Run to let tween transitions
 * play.
 */
using System;
using System.IO;
using System.Reflection;
using CatHotel;
using CatHotel.UI;
using UnityEngine;
using Xunit;

public class MenuTests
{
	public class RecordingMenu : Menu
	{
		/// <summary>
		/// Raised before the base call, once for each completed activation.
		/// </summary>
		public int activationCompletes;

		public override void ActivationComplete(Action<Menu> onComplete)
		{
			activationCompletes++;
			base.ActivationComplete(onComplete);
		}
	}

	public MenuTests()
	{
		string path = Path.Combine(Path.GetTempPath(), "MenuTests");
		if (Directory.Exists(path))
		{
			Directory.Delete(path, true);
		}
		Engine.Reset(path);
		// Singletons keep their first instance's set-up in statics; each test starts without one.
		ResetSingleton<MenuManager>();
		ResetSingleton<UIMessageBoxYesNo>();
		ResetSingleton<TutorialManager>();
	}

	private static void ResetSingleton<T>() where T : MonoBehaviour, ISingleton
	{
		Type type = typeof(MonoBehaviourSingleton<T>);
		type.GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		type.GetProperty("IsInitialized", BindingFlags.Static | BindingFlags.Public).SetValue(null, false);
	}

	/// <summary>
	/// active defaults to true; menus are made inactive, so only the manager's activation shows
	/// them.
	/// </summary>
	private static GameObject Child(GameObject parent, string name, bool active = true)
	{
		var go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.SetActive(active);
		return go;
	}

	private static RecordingMenu AddMenu(GameObject uiRoot, string name)
	{
		return Child(uiRoot, name, false).AddComponent<RecordingMenu>();
	}

	/// <summary>
	/// Searches the object's type and then each base type, because GetField on a derived type does
	/// not return a base class's private fields; a name found nowhere leaves field null and
	/// SetValue throws.
	/// </summary>
	internal static void SetField(object target, string name, object value)
	{
		Type type = target.GetType();
		FieldInfo field = null;
		while (field == null && type != null)
		{
			field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			type = type.BaseType;
		}
		field.SetValue(target, value);
	}

	[Fact]
	public void ActivateMenuTakesDownTheCurrentMenuAndBringsUpTheNamedOne()
	{
		var uiRoot = new GameObject("UI Root");
		var manager = uiRoot.AddComponent<MenuManager>();
		RecordingMenu shop = AddMenu(uiRoot, "ShopRoomMenu");
		RecordingMenu gameView = AddMenu(uiRoot, "GameView");
		// The panel starts 500 units below its place; its tween must bring it back to zero by the
		// end.
		var panel = Child(gameView.gameObject, "Panel").AddComponent<UIMenuTweenTransitionMoveIn>();
		panel.offset = new Vector3(0f, -500f, 0f);

		manager.ActivateMenu("ShopRoomMenu");
		Engine.Run(1f);
		Assert.Equal(MenuState.Active, shop.state);

		Menu completed = null;
		// Deactivate takes the previous menu's object inactive instead of leaving it shown.
		manager.ActivateMenu("GameView", m => completed = m, MenuDeactivationType.Deactivate);
		// After one frame the shop is still tweening out, so the switch is pending and the new
		// menu has not completed activation.
		Engine.Step();
		Assert.True(manager.IsPendingTransition);
		Assert.Equal(0, gameView.activationCompletes);

		Engine.Run(1f);
		Assert.False(shop.gameObject.activeSelf);
		Assert.Equal(MenuState.Deactivated, shop.state);
		Assert.True(gameView.gameObject.activeSelf);
		Assert.Equal(MenuState.Active, gameView.state);
		Assert.Equal(1, gameView.activationCompletes);
		Assert.Same(gameView, completed);
		Assert.Same(gameView, manager.currentMenu);
		Assert.False(manager.IsPendingTransition);
		// Within 0.01 of the origin, meaning the -500 offset has played fully back.
		Assert.True(Vector3.Distance(Vector3.zero, panel.transform.localPosition) < 0.01f);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void YesNoBoxRunsTheChosenCallbackHidesAndGivesTheMenuBack()
	{
		var uiRoot = new GameObject("UI Root");
		var manager = uiRoot.AddComponent<MenuManager>();
		RecordingMenu gameView = AddMenu(uiRoot, "GameView");
		manager.ActivateMenu("GameView");
		Engine.Run(1f);

		// Created inactive, so its fields are set before the box's Awake runs at SetActive(true).
		var dialogObject = Child(uiRoot, "UIMessageBoxYesNo", false);
		var dialogRoot = Child(dialogObject, "Root");
		var yes = Child(dialogRoot, "Yes");
		var no = Child(dialogRoot, "No");
		var box = dialogObject.AddComponent<UIMessageBoxYesNo>();
		SetField(box, "root", dialogRoot.transform);
		SetField(box, "acceptButton", yes);
		SetField(box, "declineButton", no);
		dialogObject.SetActive(true);
		// The box hides its root as it wakes, before any Show.
		Assert.False(dialogRoot.activeSelf);

		int accepted = 0, declined = 0, hidden = 0;
		// Yes and No buttons with counting callbacks; hidden counts each time the box finishes
		// hiding.
		box.Show("Tutorial.Skip.Title", "Tutorial.Skip.Request", MessageBoxButtons.Yes | MessageBoxButtons.No, () => accepted++, () => declined++, true, () => hidden++);
		Engine.Run(1f);
		Assert.True(dialogRoot.activeSelf);
		Assert.True(manager.IsAnyDialogActive);
		// While the dialog is up, the current menu's object is inactive; it comes back once the
		// box hides.
		Assert.False(gameView.gameObject.activeSelf);

		yes.SendMessage("OnClick");
		Engine.Run(1f);
		Assert.Equal(1, accepted);
		Assert.Equal(0, declined);
		Assert.Equal(1, hidden);
		// IsHiding stays true after the hide has run.
		Assert.True(box.IsHiding);
		Assert.False(dialogRoot.activeSelf);
		Assert.False(manager.IsAnyDialogActive);
		Assert.True(gameView.gameObject.activeSelf);

		// A second round with an empty title, answered with No; the totals after it are 1
		// accepted, 1 declined, 2 hidden.
		box.Show(string.Empty, "Tutorial.Skip.Request", MessageBoxButtons.Yes | MessageBoxButtons.No, () => accepted++, () => declined++, false, () => hidden++);
		Engine.Run(1f);
		no.SendMessage("OnClick");
		Engine.Run(1f);
		Assert.Equal(1, accepted);
		Assert.Equal(1, declined);
		Assert.Equal(2, hidden);
		Assert.False(dialogRoot.activeSelf);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void SkipTutorialEndsTheTutorialAtFinished()
	{
		var tutorial = new GameObject("TutorialManager").AddComponent<TutorialManager>();
		TutorialStep announced = TutorialStep.None;
		tutorial.onTutorialStepChanged += step => announced = step;
		// Set to a middle step, so the skip has a change to announce.
		tutorial.CurrentTutorialStep = TutorialStep.Petting;

		tutorial.SkipTutorial();

		Assert.Equal(TutorialStep.Finished, tutorial.CurrentTutorialStep);
		Assert.Equal(TutorialStep.Finished, announced);
		// The finished step is also saved under "Tutorial.Step" as its int value.
		Assert.Equal((int)TutorialStep.Finished, PlayerPrefsManager.GetInt("Tutorial.Step"));
	}
}
