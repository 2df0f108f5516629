/*
 * Shows a global and a friends leaderboard with Unity's immediate-mode GUI, scrolled by touch
 * drags with flick inertia. Awake runs first: it builds every layout rect and style from sizes
 * passed through guiHelper.value, then hands styles and textures to LeaderBoardConnector. OnGUI
 * runs the connector's queued tasks, draws the login screen whenever
 * LeaderBoardConnector.OnGUIFBLogin returns true, and otherwise draws the tab heads and one row
 * per entry of the connector's Easy result list. OnGUI and Update share scoreScroll,
 * scrollViewRect and innerScrollViewRect: OnGUI records the rects each frame, and Update uses them
 * to hit-test touches and bound the inertia. While isLoadSceneReq is true, OnGUI draws a loading
 * screen instead, and LateUpdate loads the "game" scene once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Most fields are layout rects computed once in Awake from the screen size, so a later resolution
/// change does not move anything.
/// </summary>
public class LeaderboardUI : MonoBehaviour
{
	/// <summary>
	/// guiSkin supplies the button, slider and scrollbar bases; defaultGuiSkin supplies the box,
	/// label and plain-button bases copied in Awake.
	/// </summary>
	public GUISkin guiSkin;
	public GUISkin defaultGuiSkin;
	public Texture bgTexture;
	public Texture loadingTexture;
	
	// Textures
	public Texture Box_3xTexture;
	public Texture CloseTexture;
	public Texture submenuHeadTexture;
	public Texture LargeBox;
	public Texture ButtonYes;
	public Texture ButtonNo;
	public Texture FacebookIcon;
	/// <summary>
	/// Drawn in the avatar cell of any row that has fewer than six entries.
	/// </summary>
	public Texture2D DefaultAvatar;
	
	GUIHelper guiHelper;
	
	// Styles
	GUIStyle uiBGStyle;
	
	// Note: buttons have default text alignment as mid-center
	GUIStyle uiButtonStyle;
	GUIStyle uiPlainButtonStyle;
	
	// Note: 3x boxes have default image alignment as center
	GUIStyle ui3xBoxStyle;
	
	// Note: submenu head has default text alignment as mid-center
	GUIStyle uiSubmenuHeadStyle;
	
	// Note: plain labels have default text alignment as mid-left
	GUIStyle uiPlainLabelStyle;
	GUIStyle uiSmallPlainLabelStyle;
	/// <summary>
	/// A copy of the small label with right alignment, used for the score column.
	/// </summary>
	GUIStyle uiSmallPlainLabelStyle_score;
	GUIStyle uiMicroPlainLabelStyle;
	
	GUIStyle uiHorSliderStyle;
	GUIStyle uiHorSliderBtnStyle;
	
	// Note: large boxes have default image alignment as center
	GUIStyle uiLargeBox;
	
	GUIStyle uiScrollVer;
	GUIStyle uiScrollHor;
	GUIStyle uiLevelLabelStyle;
	/// <summary>
	/// Half-transparent black background built by GUIHelper.SetBackground and passed to the
	/// connector in GUIInit.
	/// </summary>
	GUIStyle uiBlockerStyle;
	GUIStyle uiMediumPlainLabelStyle;
	
	// variables about scroll view
	Rect scrollViewRect;
	/// <summary>
	/// Content rect of the list; its height is never less than the viewport height, so Update's
	/// scroll limit (content minus viewport) is never negative.
	/// </summary>
	Rect innerScrollViewRect;
	
	// Rects
	Rect rectMainMenuGroup;
	Rect rectMainMenuBox;
	Rect rectPlayBtn;
	Rect rectSettingsBtn;
	Rect rectLeaderBoardBtn;
	Rect rectStoreBtn;
	Rect rectExitBtn;
	Rect rectSettingsGroup;
	Rect rectSettingsBox;
	Rect rectSettingsClose;
	Rect rectSettingsHeading;
	Rect rectSettingItem1;
	Rect rectSettingItem2;
	Rect rectSettingItem3;
	Rect rectSettingItem2_1;
	Rect rectSettingItem2_2;
	Rect rectSettingItem3_1;
	Rect rectSettingItem3_2;
	Rect rectDiffItem1;
	Rect rectDiffItem2;
	Rect rectDiffItem3;
	Rect rectLeaderBoardGroup;
	Rect rectLeaderBoardBox;
	Rect rectLeaderBoardHead;
	Rect rectFriendsLBHead;
	Rect rectScoreEasy;
	Rect rectScoreMedium;
	Rect rectScoreHard;
	Rect rectLeaderBoardScroll;
	Rect rectLeaderBoardItem;
	Rect rectAchievementItem;
	Rect rectLeaderBoardSubItem_1;
	Rect rectLeaderBoardSubItem_2;
	Rect rectLeaderBoardSubItem_3;
	Rect rectLeaderBoardSubItem_4;
	Rect rectLeaderBoardClose;
	Rect rectLevelGroup;
	Rect rectLevelBox;
	Rect rectLevelHead;
	Rect rectLevelClose;
	Rect rectLevelItem;
	Rect rectLevelItem_star1;
	Rect rectLevelItem_star2;
	Rect rectLevelItem_star3;
	Rect bgRect;
	
	// popup
	static Rect rectPopupGroup;
	/// <summary>
	/// The popup rects are static, so each Awake overwrites them with the sizes of the latest
	/// instance.
	/// </summary>
	static Rect rectPopupBox;
	static Rect rectPopupContent;
	static Rect rectPopupClose;
	static Rect rectPopupHeading;
	static Rect rectPopupButton_1_1;
	static Rect rectPopupButton_1_2;
	
	// Scene loading related
	bool isLoadSceneReq = false;
	bool isSceneLoaded = false;
	/// <summary>
	/// Starts as 20 design units and is converted once in Awake; passing it through guiHelper.value
	/// a second time would scale it twice.
	/// </summary>
	int _tabTopVar = 20;
	
	/// <summary>
	/// Fractions of the main menu box: button width 0.8 of its width, button height 0.17 and
	/// padding 0.1 of its height; for a 675 by 450 box that gives 540, 76.5 and 45.
	/// </summary>
	const float _menuBtnWidth = 0.8f;
	const float _menuBtnHeight = 0.17f;
	const float _menuBtnPadding = 0.1f;
	
	int minorPadding;
	float iconButtonSize;
	float submenuHeadWidth;
	
	/// <summary>
	/// Scroll offset of the leaderboard list. Update writes it between frames, and the next
	/// BeginScrollView call in OnGUI takes it up.
	/// </summary>
	Vector2 scoreScroll;
	Vector2 achievementScroll;

    /// <summary>
    /// Pixels per second taken from the last flick; 0 means no inertia is running.
    /// </summary>
    float scrollVelocity;
    float timeTouchPhaseEnded;
    /// <summary>
    /// Seconds over which the flick velocity fades linearly to zero.
    /// </summary>
    public float inertiaDuration = 1.0f;

    /// <summary>
    /// Chooses which tab is drawn; OnGUI draws only the two leaderboard views.
    /// </summary>
    MenuView menuView;
	
	public Texture leaderbackBtn;
	Rect leaderbackBtnRect;
	public GUIStyle backStyle = null;

	/// <summary>
	/// Only null, empty or "easy" fills the list; any other value leaves the dataset empty, so no
	/// rows are drawn.
	/// </summary>
	string scoreboardSubView = "easy";
	float musicVolume = 0.8f;
	float soundVolume = 0.8f;
	
	/// <summary>
	/// Order matters here: adsOffset must be set before the leaderboard rects, and the styles must
	/// exist before LeaderBoardConnector.GUIInit receives them.
	/// </summary>
	void Awake()
	{
		//Play sound
		if(Settings.getIsMute()){
			audio.Stop();
		}else{
			audio.Play();
		}
		
		
		// adsOffset shifts the leaderboard group down and shortens the box and scroll area by the
		// same amount to leave room for ads. It must be set before the layout rects below are
		// built.
		if(Settings.AdsDisplayStatus){
			adsOffset = 55;
		}
		else{
			adsOffset = 0;
		}
		
		
		// Sized from the back texture in raw screen pixels; for a 100 by 50 texture on a
		// 1080-pixel-high screen this gives x 18, y 970 and 220 by 110, reaching exactly to the
		// bottom edge.
		leaderbackBtnRect = new Rect(leaderbackBtn.width*0.18f, (Screen.height-leaderbackBtn.height-60),  leaderbackBtn.width*2.2f, leaderbackBtn.height*2.2f);
				
		// Opens on the global tab and resets the stored difficulty to 0 and level to 1.
		menuView = MenuView.GlobalLeaderBoard;
		Settings.setDifficulty(0);
		Settings.setLevel(1);
		scrollViewRect = new Rect();
		innerScrollViewRect = new Rect();
		
		// Must run before GUIInit below and before the first OnGUI, which calls the connector's
		// task queue and login drawing.
		LeaderBoardConnector.Init(gameObject);
		
		guiHelper = new GUIHelper();

		float tabHeight = guiHelper.value(60);
		iconButtonSize = guiHelper.value(120);
		submenuHeadWidth = guiHelper.value(360);
		
		rectMainMenuGroup = guiHelper.createCenteredRect(guiHelper.value(675), guiHelper.value(450));
		rectMainMenuBox = new Rect(0, 0, rectMainMenuGroup.width, rectMainMenuGroup.height);
		
		float btnWidth = _menuBtnWidth*rectMainMenuBox.width;
		float btnHeight = _menuBtnHeight*rectMainMenuBox.height;
		float btnPadding = _menuBtnPadding*rectMainMenuBox.height;
		
		// padding_50pc is 0.3 of btnPadding and padding_25pc is 0.5 of it.
		float padding_50pc = btnPadding*0.3f;
		float padding_25pc = btnPadding/2f;
		
		float labelHeight = guiHelper.value(34);
		
		float stackedItemsLeftPadding = guiHelper.value(40);
		float levelItemPadding = guiHelper.value(40);
		float stackedItemsTopPadding = guiHelper.value(40);

        minorPadding = guiHelper.value(6);
		
		// From here on _tabTopVar is in the same scaled units as the other sizes.
		_tabTopVar = guiHelper.value(_tabTopVar);
		
		rectSettingsGroup = new Rect(rectMainMenuGroup);
		rectSettingsBox = new Rect(0, tabHeight, rectSettingsGroup.width, rectMainMenuGroup.height-tabHeight);
		
		// Vertical gap between the stacked menu buttons: 0.9 of btnPadding, or 0.5 on Android.
		float padding = btnPadding*0.9f;
		
		if(Application.platform == RuntimePlatform.Android){
			padding = btnPadding*0.5f;
		}

		// Each following button starts at the previous button's y plus its height plus padding.
		rectPlayBtn = new Rect((rectMainMenuBox.width-btnWidth)/2f, padding*1.7f, btnWidth, btnHeight);
		rectSettingsBtn = new Rect(rectPlayBtn.x, rectPlayBtn.y+rectPlayBtn.height+padding, rectPlayBtn.width, rectPlayBtn.height);
		rectLeaderBoardBtn = new Rect(rectPlayBtn.x, rectSettingsBtn.y+rectSettingsBtn.height+padding, rectPlayBtn.width, rectPlayBtn.height);
		rectStoreBtn = new Rect(rectPlayBtn.x, rectLeaderBoardBtn.y+rectLeaderBoardBtn.height+padding, rectPlayBtn.width, rectPlayBtn.height);
		rectExitBtn = new Rect(rectPlayBtn.x, rectLeaderBoardBtn.y+rectLeaderBoardBtn.height+padding, rectPlayBtn.width, rectPlayBtn.height);
		
		// Placed 0.7 of its size left of the group's right edge, so 30% of it overhangs; with a
		// size of 120 it starts 84 inside the edge and sticks 36 out.
		rectSettingsClose = new Rect(rectSettingsGroup.x+rectSettingsGroup.width-iconButtonSize*0.7f, rectSettingsGroup.y,
			iconButtonSize, iconButtonSize);
		
		rectSettingsHeading = new Rect((rectSettingsGroup.width-submenuHeadWidth)/2f, guiHelper.value(10),
			submenuHeadWidth, btnHeight*1.2f);
		
		rectSettingItem1 = new Rect((rectSettingsBox.width-btnWidth)/2f, btnPadding*2.2f, btnWidth, btnHeight*1.3f);
		rectSettingItem2 = new Rect(rectSettingItem1.x, rectSettingItem1.y+rectSettingItem1.height+padding_50pc, rectSettingItem1.width, rectSettingItem1.height);
		rectSettingItem3 = new Rect(rectSettingItem2.x, rectSettingItem2.y+rectSettingItem2.height+padding_50pc, rectSettingItem2.width, rectSettingItem2.height);
		
		// Each setting row is split into a label one third wide and a slider that fills the rest
		// minus padding_25pc on both sides, centred vertically at labelHeight and raised 2 units.
		rectSettingItem2_1 = new Rect(rectSettingItem2.x+padding_25pc, rectSettingItem2.y, rectSettingItem2.width/3f, rectSettingItem2.height);
		rectSettingItem2_2 = new Rect(rectSettingItem2_1.x+rectSettingItem2_1.width, rectSettingItem2.y+(rectSettingItem2.height-labelHeight)/2f - 2 , rectSettingItem2.width-padding_25pc*2f - rectSettingItem2_1.width, labelHeight);
		rectSettingItem3_1 = new Rect(rectSettingItem3.x+padding_25pc, rectSettingItem3.y, rectSettingItem2_1.width, rectSettingItem3.height);
		rectSettingItem3_2 = new Rect(rectSettingItem3_1.x+rectSettingItem3_1.width, rectSettingItem3.height + rectSettingItem2_2.y, rectSettingItem2_2.width, rectSettingItem2_2.height);

		rectDiffItem1 = new Rect((rectMainMenuBox.width-btnWidth)/2f, btnPadding*1.5f, btnWidth, btnHeight);
		rectDiffItem2 = new Rect(rectDiffItem1.x, rectDiffItem1.y+rectDiffItem1.height+btnPadding, rectDiffItem1.width, rectDiffItem1.height);
		rectDiffItem3 = new Rect(rectDiffItem2.x, rectDiffItem2.y+rectDiffItem2.height+btnPadding, rectDiffItem2.width, rectDiffItem2.height);
		
		// Inset 40 units on each side, raised by _tabTopVar, pushed down by adsOffset, and made 2
		// × _tabTopVar taller; on a 1920 by 1080 space with unscaled values and adsOffset 55 this
		// gives x 40, y 75, 1840 by 1040.
		rectLeaderBoardGroup = new Rect(stackedItemsLeftPadding, stackedItemsLeftPadding-_tabTopVar + adsOffset, guiHelper.ScreenWidth-stackedItemsLeftPadding*2f,
			guiHelper.ScreenHeight-stackedItemsLeftPadding*2f + _tabTopVar*2);
		// The box starts below the tab strip and loses adsOffset at the bottom; continuing the
		// example, y is 80 and height 1040 − 60 − 20 − 55 = 905.
		rectLeaderBoardBox = new Rect(0, tabHeight + _tabTopVar, rectLeaderBoardGroup.width, rectLeaderBoardGroup.height- tabHeight - _tabTopVar - adsOffset);
		
		float headingWidth = submenuHeadWidth*0.7f;
		float scoreHeadingHeight = btnHeight;
		
		float scorePanelPadding = rectLeaderBoardBox.width * 0.07f; // Outer padding for the score panel
		// 7% outer padding per side, then three equal columns; for width 1840 that is 128.8
		// padding and about 527.5 per column.
		float scorePanelWidth = (rectLeaderBoardBox.width - (scorePanelPadding*2f))/3f; // width of each score item rect
		
		// The two heads sit side by side around the centre: with headingWidth 252 and width 1840,
		// GLOBAL spans 668 to 920 and FRIENDS starts at 920.
		rectLeaderBoardHead = new Rect((rectLeaderBoardGroup.width-headingWidth*2f)/2f, guiHelper.value(10) + _tabTopVar,
			headingWidth, btnHeight*1.2f);
		
		rectFriendsLBHead = new Rect((rectLeaderBoardGroup.width)/2f, guiHelper.value(10) + _tabTopVar,
			headingWidth, btnHeight*1.2f);
		
		// The three score tabs touch each other because each one starts at the previous one's
		// xMax.
		rectScoreEasy = new Rect(scorePanelPadding, rectLeaderBoardHead.yMax-guiHelper.value(10), scorePanelWidth, scoreHeadingHeight);
		rectScoreMedium = new Rect(rectScoreEasy.xMax, rectScoreEasy.y, rectScoreEasy.width, rectScoreEasy.height);
		rectScoreHard = new Rect(rectScoreMedium.xMax, rectScoreEasy.y, rectScoreEasy.width, rectScoreEasy.height);
		
		// The list starts one score-heading height below the heads, and its height also drops
		// adsOffset so it stays inside the shortened box.
		rectLeaderBoardScroll = new Rect(stackedItemsTopPadding, rectLeaderBoardHead.yMax + scoreHeadingHeight, rectLeaderBoardBox.width-stackedItemsTopPadding*2,
			rectLeaderBoardGroup.height-rectLeaderBoardHead.yMax-stackedItemsTopPadding-scoreHeadingHeight-adsOffset);
		// Rows are 20 units narrower than the scroll area, which leaves room beside them for the
		// vertical scrollbar that is always shown.
		rectLeaderBoardItem = new Rect(0f, 0f, rectLeaderBoardScroll.width-20f, guiHelper.value(150));
		rectAchievementItem = new Rect(0f, 0f, rectLeaderBoardScroll.width-20f, guiHelper.value(200));
		// Row columns: rank at 10% of the width, avatar at 10% inset by minorPadding top and
		// bottom plus 3, name at 53% after a gap of three minorPadding, and score at 20%.
		rectLeaderBoardSubItem_1 = new Rect(8f, 0, rectLeaderBoardItem.width * 0.1f, rectLeaderBoardItem.height);
		rectLeaderBoardSubItem_2 = new Rect(rectLeaderBoardSubItem_1.xMax, minorPadding,
			rectLeaderBoardItem.width * 0.1f, rectLeaderBoardItem.height - minorPadding*2 - 3f);
		rectLeaderBoardSubItem_3 = new Rect(rectLeaderBoardSubItem_2.xMax + minorPadding*3, 0,
			rectLeaderBoardItem.width * 0.53f, rectLeaderBoardItem.height);
		rectLeaderBoardSubItem_4 = new Rect(rectLeaderBoardSubItem_3.xMax, 0,
			rectLeaderBoardItem.width * 0.2f, rectLeaderBoardItem.height);
		rectLeaderBoardClose = new Rect(rectLeaderBoardGroup.x+rectLeaderBoardGroup.width-iconButtonSize*0.7f, rectLeaderBoardGroup.y,
			iconButtonSize, iconButtonSize);
		
		// level-pack structure
		rectLevelGroup = new Rect(levelItemPadding, levelItemPadding - _tabTopVar, guiHelper.ScreenWidth-levelItemPadding*2f,
			guiHelper.ScreenHeight-levelItemPadding*2f + _tabTopVar*2);
		rectLevelBox = new Rect(0, tabHeight + _tabTopVar, rectLevelGroup.width, rectLevelGroup.height- tabHeight - _tabTopVar);
		rectLevelHead = new Rect((rectLevelGroup.width-submenuHeadWidth)/2f, (guiHelper.value(10) + _tabTopVar),
			submenuHeadWidth, btnHeight*1.2f);
		rectLevelClose = new Rect(rectLevelGroup.x+rectLevelGroup.width-iconButtonSize*0.7f, rectLevelGroup.y,
			iconButtonSize, iconButtonSize);
		
		int itemsPerColumn = 2;
		int itemsPerRow = 5;
		
		float itemSize = guiHelper.value(140);
		
		// Spreads five items across and two down with equal gaps; for a box 1840 wide and items of
		// 140 the left gap is (1840 − 700) / 6 = 190.
		rectLevelItem = new Rect((rectLevelBox.width-itemsPerRow*itemSize)/(itemsPerRow+1), (rectLevelBox.height-itemsPerColumn*itemSize)/(itemsPerColumn+1), itemSize, itemSize);
		
		// ui_styles_init
		uiBGStyle = new GUIStyle(defaultGuiSkin.box);
		
		uiButtonStyle = new GUIStyle(guiSkin.button);
		ui3xBoxStyle = new GUIStyle(defaultGuiSkin.box);
		uiSubmenuHeadStyle = new GUIStyle(defaultGuiSkin.label);
		uiPlainButtonStyle = new GUIStyle(defaultGuiSkin.button);
		uiPlainLabelStyle = new GUIStyle(defaultGuiSkin.label);
		uiLevelLabelStyle = new GUIStyle(defaultGuiSkin.label);
		uiMicroPlainLabelStyle = new GUIStyle(defaultGuiSkin.label);
		uiSmallPlainLabelStyle = new GUIStyle(defaultGuiSkin.label);
		uiHorSliderStyle = new GUIStyle(guiSkin.horizontalSlider);
		uiHorSliderBtnStyle = new GUIStyle(guiSkin.horizontalSliderThumb);
		uiLargeBox = new GUIStyle(defaultGuiSkin.box);
		uiScrollVer = new GUIStyle(guiSkin.verticalScrollbar);
		uiScrollHor = new GUIStyle(guiSkin.horizontalScrollbar);
		
		uiBlockerStyle = GUIHelper.SetBackground(defaultGuiSkin.label, 0, 0, 0, 0.5f);
		uiMediumPlainLabelStyle = new GUIStyle(defaultGuiSkin.label);

		uiSmallPlainLabelStyle_score = new GUIStyle(uiSmallPlainLabelStyle);
		
		// Explicit casts: a texture assigned here that is not a Texture2D throws
		// InvalidCastException.
		ui3xBoxStyle.normal.background = (Texture2D)Box_3xTexture;
		uiLargeBox.normal.background = (Texture2D)LargeBox;
		uiSubmenuHeadStyle.normal.background = (Texture2D)submenuHeadTexture;
		
		// Hover and pressed text reuse the normal colour, so heads and level labels don't change
		// colour under the pointer.
		uiSubmenuHeadStyle.hover.textColor = uiSubmenuHeadStyle.active.textColor = uiSubmenuHeadStyle.normal.textColor;
		uiLevelLabelStyle.hover.textColor = uiLevelLabelStyle.active.textColor = uiLevelLabelStyle.normal.textColor;
		
		var fontSize = guiHelper.value(42);
		uiButtonStyle.fontSize = uiSubmenuHeadStyle.fontSize = uiPlainLabelStyle.fontSize = uiLevelLabelStyle.fontSize = fontSize;
		uiMicroPlainLabelStyle.fontSize = guiHelper.value(30);
		uiMediumPlainLabelStyle.fontSize = guiHelper.value(42);
		uiSmallPlainLabelStyle_score.fontSize = uiSmallPlainLabelStyle.fontSize = guiHelper.value(42);
		
		uiMicroPlainLabelStyle.alignment = uiPlainLabelStyle.alignment = TextAnchor.MiddleLeft;
		uiLevelLabelStyle.alignment = TextAnchor.MiddleCenter;
		uiSmallPlainLabelStyle.alignment = TextAnchor.MiddleLeft;
		uiSmallPlainLabelStyle_score.alignment = TextAnchor.MiddleRight;		
		
		bgRect = new Rect(0, 0, guiHelper.ScreenWidth, guiHelper.ScreenHeight);
		
		scoreScroll = new Vector2(0f, 0f);
		
		// Keeps the device screen on while this scene is open.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		// The connector keeps these styles and the yes/no textures for the screens it draws
		// itself.
		LeaderBoardConnector.GUIInit(ui3xBoxStyle, uiBlockerStyle, uiButtonStyle,
		                             uiMediumPlainLabelStyle, ButtonYes, ButtonNo);

		// popup_ux_init - statics
		
		rectPopupGroup = guiHelper.createCenteredRect(guiHelper.value(675), guiHelper.value(450));
		
		// Recomputed from the popup group; it is the same 675 by 450 size, so the values match the
		// main menu's.
		tabHeight = guiHelper.value(60);
		iconButtonSize = guiHelper.value(120);
		submenuHeadWidth = guiHelper.value(360);
		 
		btnWidth = 0.8f*rectPopupGroup.width;
		btnHeight = 0.17f*rectPopupGroup.height;
		btnPadding = 0.1f*rectPopupGroup.height;
		padding_50pc = btnPadding*0.3f;

		rectPopupBox = new Rect(0, tabHeight, rectPopupGroup.width, rectPopupGroup.height - tabHeight);
		
		rectPopupClose = new Rect(rectPopupGroup.x+rectPopupGroup.width-iconButtonSize*0.7f, rectPopupGroup.y,
			iconButtonSize, iconButtonSize);
		
		rectPopupHeading = new Rect((rectPopupGroup.width-submenuHeadWidth)/2f, guiHelper.value(10),
			submenuHeadWidth, btnHeight*1.2f);
		
		rectPopupContent = new Rect((rectPopupBox.width - btnWidth)/2f, btnPadding*2.2f,
			btnWidth, btnHeight*2f);
		
		float btnWidth_1_2 = guiHelper.value(100);
		float centerX = rectPopupBox.x + rectPopupBox.width/2;
		
		// Two square buttons, 100 units each, placed symmetrically around the box centre with
		// btnPadding between them; with centerX 337.5 and btnPadding 45 they start at 215 and 360.
		rectPopupButton_1_1 = new Rect(centerX-btnWidth_1_2-btnPadding/2f, rectPopupContent.yMax + btnPadding, btnWidth_1_2, btnWidth_1_2);

		rectPopupButton_1_2 = new Rect(centerX + btnPadding/2f, rectPopupButton_1_1.y, btnWidth_1_2, btnWidth_1_2);
	}
	
	// Start is called once after actual GUI Init
	void Start()
	{
		// Loads the manifest into Settings once, after Awake.
		Settings.manifest = Settings.getManifest();
	}
	
	/// <summary>
	/// Unity calls this for every GUI event (layout, repaint, input), so the work below runs
	/// several times per frame.
	/// </summary>
	void OnGUI()
	{
		if(!isLoadSceneReq){
			// Connector tasks are processed here on the GUI thread before anything is drawn.
			LeaderBoardConnector.ProcessTaskInQueue();
			GUI.DrawTexture(bgRect, bgTexture, ScaleMode.StretchToFill);
			// While this returns true the leaderboard is skipped, but the back button at the end
			// is still drawn.
			if(!LeaderBoardConnector.OnGUIFBLogin())
			{
				if(menuView == MenuView.GlobalLeaderBoard || menuView == MenuView.FriendsLeaderBoard)
				{
					GUI.BeginGroup(rectLeaderBoardGroup);
					GUI.Box(rectLeaderBoardBox, string.Empty, uiLargeBox);
					// Local copies, so the per-event shifts below never build up in the stored
					// rects.
					Rect headrect = rectLeaderBoardHead;
					Rect friendsrect = rectFriendsLBHead;
					Rect rectEasy = rectScoreEasy;
					Rect rectMedium = rectScoreMedium;
					Rect rectHard = rectScoreHard;
					// The inactive tab head is raised by _tabTopVar, so the active one appears
					// lower and selected.
					if(menuView == MenuView.GlobalLeaderBoard)
					{
						friendsrect.y -= _tabTopVar;
					}
					else if(menuView == MenuView.FriendsLeaderBoard)
					{
						headrect.y -= _tabTopVar;
					}
					
					if(scoreboardSubView == "hard")
					{
						rectHard.y += _tabTopVar*0.75f;
					}
					else
					{
						rectEasy.y += _tabTopVar*0.75f;
					}
					
					// A click changes menuView at once, so the dataset choice below already uses
					// the new tab in the same event.
					if(GUIHelper.drawCustomButton(headrect,
					                                    new GUIContent("GLOBAL"), uiSubmenuHeadStyle))
					{
						menuView = MenuView.GlobalLeaderBoard;
					}
					
					if(GUIHelper.drawCustomButton(friendsrect,
					                                    new GUIContent("FRIENDS"), uiSubmenuHeadStyle))
					{
						menuView = MenuView.FriendsLeaderBoard;
					}
					
					float rowPadding = guiHelper.value(20);
					
					if(menuView == MenuView.GlobalLeaderBoard || menuView == MenuView.FriendsLeaderBoard)
					{
						// Each row list is read as: index 1 name, index 3 score, index 4 image
						// bytes, index 5 the decoded texture; a row needs at least four entries.
						List<List<object>> rawDataset = new List<List<object>>();
						
						if(menuView == MenuView.GlobalLeaderBoard){
								if(String.IsNullOrEmpty(scoreboardSubView) || scoreboardSubView == "easy")
								{
									rawDataset = LeaderBoardConnector.GlobalLeaderBoardResult_Easy;
								}
						}
						else if(menuView == MenuView.FriendsLeaderBoard){
								if(String.IsNullOrEmpty(scoreboardSubView) || scoreboardSubView == "easy")
								{
									rawDataset = LeaderBoardConnector.FriendsLeaderBoardResult_Easy;
								}
						}
						
						int totalRows = rawDataset.Count;
						
						float rowHeight = rectLeaderBoardItem.height + rowPadding;
						// Total content height; 10 rows of 150 + 20 give 1700, and the inner rect
						// keeps the larger of this and the viewport height.
						float outerPanelHeight = rowHeight * totalRows;
						
						Rect innerScoreScrollRect = new Rect(rectLeaderBoardScroll.x, rectLeaderBoardScroll.y,
							rectLeaderBoardItem.width, Mathf.Max(rectLeaderBoardScroll.height, outerPanelHeight));
						
						// Update and IsScrollViewTouched read these copies, so the inertia and hit
						// test use the rects from the last drawn frame; the hit test takes screen
						// coordinates, so the scroll rect is moved by the group's position.
						scrollViewRect = new Rect(rectLeaderBoardGroup.x + rectLeaderBoardScroll.x, rectLeaderBoardGroup.y + rectLeaderBoardScroll.y,
							rectLeaderBoardScroll.width, rectLeaderBoardScroll.height);
						innerScrollViewRect = innerScoreScrollRect;
						
						// The last argument keeps the vertical scrollbar always visible.
						scoreScroll = GUI.BeginScrollView(rectLeaderBoardScroll, scoreScroll, innerScoreScrollRect, false, true);
						
						GUI.BeginGroup(innerScoreScrollRect);
						for(int rowIdx = 0; rowIdx < totalRows; rowIdx++){
							IList<object> rowData = rawDataset[rowIdx];
							float rowY = rowHeight * rowIdx; // topmost point of the GUI row
							Rect rowRect = new Rect(0, rowY, rectLeaderBoardItem.width, rectLeaderBoardItem.height);
							
							// An empty label in button style serves as the row's background.
							GUI.Label(rowRect,
							          new GUIContent(string.Empty),  uiButtonStyle);
							
							GUI.BeginGroup(rowRect);
							
							GUIHelper.drawCustomLabel(rectLeaderBoardSubItem_1,
							          new GUIContent((rowIdx+1).ToString()),  uiSmallPlainLabelStyle);
							
							// A five-entry row still has only raw bytes: they are decoded once and
							// the texture is appended, so while the same row list is drawn again
							// Count is 6 and decoding is skipped. LoadImage replaces the 110 by
							// 110 placeholder size with the image's own size.
							if(rowData.Count == 5){
								Texture2D t = new Texture2D(110, 110);
								t.LoadImage((byte[])rowData[4]);
								rowData.Add(t);
							}
							if(rowData.Count >= 6){
								// Any exception while drawing element 5 is swallowed, and the cell
								// is left empty for that event.
								try{
									GUI.DrawTexture(rectLeaderBoardSubItem_2,
									              (Texture)rowData[5], ScaleMode.ScaleToFit);
								}catch{
								}
							}else{
								GUI.DrawTexture(rectLeaderBoardSubItem_2,
								              DefaultAvatar, ScaleMode.ScaleToFit);
							}
							
							GUIHelper.drawCustomLabel(rectLeaderBoardSubItem_3,
							          new GUIContent(rowData[1].ToString()),  uiSmallPlainLabelStyle);
							
							GUIHelper.drawCustomLabel(rectLeaderBoardSubItem_4,
							          new GUIContent(rowData[3].ToString()),  uiSmallPlainLabelStyle_score);
							
							GUI.EndGroup();
						}
						GUI.EndGroup();
						GUI.EndScrollView();
					}
					
					GUI.EndGroup();
					GUI.DrawTexture(rectLeaderBoardClose, CloseTexture, ScaleMode.StretchToFill);
					// The close rect is in screen coordinates, so it is drawn after EndGroup; a
					// click or the Escape key loads scene 0.
					if(GUI.Button(rectLeaderBoardClose, string.Empty, uiPlainButtonStyle) || Input.GetKeyDown(KeyCode.Escape)) {
						Application.LoadLevel(0);
					}
				}
			}
		}else{
			// Loading screen: the texture is drawn, then covered by the background box style.
			GUI.DrawTexture(bgRect, loadingTexture, ScaleMode.StretchToFill);
			GUI.Box(bgRect, string.Empty, uiBGStyle);
		}
		// Drawn on every path, including the login and loading screens, so scene 0 is always
		// reachable.
		GUI.DrawTexture(leaderbackBtnRect, leaderbackBtn, ScaleMode.StretchToFill);		
		if(GUI.Button(leaderbackBtnRect, string.Empty, backStyle)){		
			Application.LoadLevel(0);
		}
	}
	
	/// <summary>
	/// With no touch or several touches it runs the flick inertia; with exactly one touch it
	/// handles dragging and flicks.
	/// </summary>
	void Update()
	{
        // engage only when there is no fully-pressed touch
        if (Input.touchCount != 1)
        {
            if (scrollVelocity != 0)
            {
                // Fraction of inertiaDuration passed since release; with a duration of 1 s, after
                // 0.25 s the speed is Lerp(v, 0, 0.25) = 0.75 v.
                float t = (Time.time - timeTouchPhaseEnded) / inertiaDuration;

                // At either end of the scroll range the direction flips, which makes the list
                // bounce back.
                if (scoreScroll.y <= 0 || scoreScroll.y >= (innerScrollViewRect.height - scrollViewRect.height))
                    scrollVelocity = -scrollVelocity;

                float velocity = Mathf.Lerp(scrollVelocity, 0, t);
                scoreScroll.y += velocity * Time.deltaTime;

                // Once the fade is complete the inertia stops and this branch is skipped until the
                // next flick.
                if (t >= 1.0f) scrollVelocity = 0;
            }

            return;
        }
        // else
        {
            var touch = Input.touches[0];

            // True when the touch is outside the list's screen rect.
            bool isInactivatedView = (!IsScrollViewTouched(touch.position));

            // choose handling by touch status
            if (touch.phase == TouchPhase.Began)
            {
                // Touching inside the list stops any running inertia.
                if (!isInactivatedView) scrollVelocity = 0;

                return;
            }

            if (touch.phase == TouchPhase.Moved)
            {
                // A zero touch.deltaTime would divide by zero. The drag is rescaled to the frame
                // time: 12 px over 0.02 s in a 0.016 s frame moves the list 9.6.
                if (!isInactivatedView && touch.deltaTime > 0)
                {
                    if (menuView == MenuView.GlobalLeaderBoard || menuView == MenuView.FriendsLeaderBoard)
                    {
                        scoreScroll.y += touch.deltaPosition.y * (Time.deltaTime / touch.deltaTime);
                    }
                }

                return;
            }

            // touch ended inside the list; an end elsewhere leaves any running inertia as it is
            if (touch.phase == TouchPhase.Ended && !isInactivatedView)
            {
                // A release only counts as a flick if the last movement was at least 10 px; 30 px
                // over 0.02 s gives a velocity of 1500, cut to an integer.
                if (Mathf.Abs(touch.deltaPosition.y) >= 10 && touch.deltaTime > 0)
                {
                    scrollVelocity = (int)(touch.deltaPosition.y / touch.deltaTime);
                }

                // The release time is recorded on every end inside the list, and it is the start
                // point for the fade.
                timeTouchPhaseEnded = Time.time;
            }
        }
    }

    bool IsScrollViewTouched(Vector2 touchPos)
    {
        // Touch y counts up from the bottom and GUI y counts down from the top, so the y value is
        // flipped before the hit test.
        Vector2 pos = new Vector2(touchPos.x, Screen.height - touchPos.y);
        return scrollViewRect.Contains(pos);
    }
	
	/// <summary>
	/// Runs after every Update of the frame; isSceneLoaded makes the load request happen only once,
	/// and DevMode is stored as 0 before the "game" scene loads.
	/// </summary>
	void LateUpdate()
	{
		if(isLoadSceneReq && !isSceneLoaded) {
			PlayerPrefs.SetInt("DevMode", 0);
			Application.LoadLevel("game");
			isSceneLoaded = true;
		}
	}
    
    //Ads GUI parameteres
	
	float adsOffset ;

}
