using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

/// <summary>
/// Drives one character's story. Each page is a scene named "&lt;Character&gt;Story&lt;n&gt;" with
/// n counted from 1, and at most three pages are kept loaded: previous, current and next.
/// </summary>
public class StoryScreen : MonoBehaviour
{
	public static StoryScreen instance;

	public TextAsset configFile;
	
	private JSONNode configData;
	
	/// <summary>
	/// Static, so the chosen character is kept across scene loads; it defaults to Oops.
	/// </summary>
	public static StoryCharacter currentCharacter = StoryCharacter.Oops;
	
	public StoryTextBubble textBubble;
	public tk2dUIItem homeButton;
	public tk2dUIItem gameButton;

	public tk2dUIItem nextButton;
	public tk2dUIItem prevButton;
	private bool possibleNextTap;
	
	public PageTurn pageTurn;
	private bool allowPageTurn;
	private bool turningBack;
	
	private int numPages = 7;
	private int _currentPageIndex;
	
	[HideInInspector]
	public bool skipping;
	
	private StoryPage previousStoryPage;
	private StoryPage currentStoryPage;
	private StoryPage nextStoryPage;
	
	public tk2dCamera currentPageCamera;
	
	private float pageCurlDelay = 1f;
	
	private bool firstLoad = true;
	
	private int skipIndex = -1;
	
	void Awake()
	{
		StoryScreen.instance = this;
	}

	/// <summary>
	/// The previous and game buttons start hidden without animation, and next stays inactive until
	/// LoadComplete decides whether a next page exists.
	/// </summary>
	void Start()
	{
		ParseConfig();

		prevButton.GetComponent<GameButton>().Hide(false);
		gameButton.GetComponent<GameButton>().Hide(false);
		nextButton.gameObject.SetActive(false);

		StartCoroutine(LoadPages());
	}

	/// <summary>
	/// A second finger ends any drag in progress and finishes the turn in the direction it started.
	/// </summary>
	public void Update()
	{
		if (allowPageTurn)
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				HandleDeviceBackButton();
			} else if (Input.touchCount > 1)
			{
				StopPageTurn();
			}
		}
	}

	void OnEnable()
	{
		homeButton.OnClickUIItem += HandleOnClickUIItem;
		gameButton.OnClickUIItem += HandleOnClickUIItem;
		nextButton.OnDownUIItem += HandleNavOnDownUIItem;
		nextButton.OnUpUIItem += HandleNavOnUpUIItem;
		nextButton.OnReleaseUIItem += HandleNavOnReleaseUIItem;
		nextButton.OnClickUIItem += HandleNavOnClickUIItem;
		prevButton.OnClickUIItem += HandleNavOnClickUIItem;
	}

	void OnDisable()
	{
		homeButton.OnClickUIItem -= HandleOnClickUIItem;
		gameButton.OnClickUIItem -= HandleOnClickUIItem;
		nextButton.OnDownUIItem -= HandleNavOnDownUIItem;
		nextButton.OnUpUIItem -= HandleNavOnUpUIItem;
		nextButton.OnReleaseUIItem -= HandleNavOnReleaseUIItem;
		nextButton.OnClickUIItem -= HandleNavOnClickUIItem;
		prevButton.OnClickUIItem -= HandleNavOnClickUIItem;
	}

	void HandleOnClickUIItem(tk2dUIItem obj)
	{
		if (obj == homeButton)
		{
			ScreenFader.FadeToScreen("SelectScreen");
		} else if (obj == gameButton)
		{
			SoundManager.instance.PlaySound("sfx_UI_game_button_01");

			switch (StoryScreen.currentCharacter)
			{
				case StoryCharacter.Noodle:
					ScreenFader.FadeToScreen("NoodleGame");
					break;
				case StoryCharacter.Oops:
					ScreenFader.FadeToScreen("OopsGame");
					break;
				case StoryCharacter.Art:
					ScreenFader.FadeToScreen("ArtGame");
					break;
				case StoryCharacter.Goobert:
					ScreenFader.FadeToScreen("GoobertGame");
					break;
				case StoryCharacter.Pet:
					ScreenFader.FadeToScreen("PetGame");
					break;
			}
		}
	}

	/// <summary>
	/// Runs only while the previous button is visible, so page 0 never turns back. The previous
	/// page is moved into the current slot before the turn starts.
	/// </summary>
	void HandleBackButton()
	{
		if (prevButton.gameObject.activeSelf)
		{
			ArrangeStoryPagesBackward();
			textBubble.Close(true);
			
			if (prevButton.gameObject.activeSelf)
			{
				prevButton.GetComponent<GameButton>().Hide(true);
			}
			if (gameButton.gameObject.activeSelf)
			{
				gameButton.GetComponent<GameButton>().Hide(true);
			}
			
			TurnBackPage();
		}
	}

	void HandleDeviceBackButton()
	{
		HandleBackButton();
	}

	void HandleNavOnReleaseUIItem(tk2dUIItem button)
	{
		StopPageTurn();
	}

	/// <summary>
	/// If an up event comes while the finger is still down, the finger has slid off the button, so
	/// the later click must not count as a tap.
	/// </summary>
	void HandleNavOnUpUIItem(tk2dUIItem button)
	{
		if (button.Touch.phase != TouchPhase.Ended &&
		    button.Touch.phase != TouchPhase.Canceled)
		{
			possibleNextTap = false;
		}
	}

	void HandleNavOnClickUIItem(tk2dUIItem button)
	{
		if (allowPageTurn)
		{
			if (button == prevButton)
			{
				HandleBackButton();
			}
			else if (possibleNextTap && button == nextButton)
			{
				TurnPage();
			}
		}
	}

	/// <summary>
	/// Multi-touch is ignored. Pages are arranged forward before dragging starts, so the next page
	/// is already placed behind the current one.
	/// </summary>
	void HandleNavOnDownUIItem(tk2dUIItem button)
	{
		if (Input.touchCount > 1)
		{
			return;
		}
		
		if (allowPageTurn)
		{
			if (button == nextButton)
			{
				ArrangeStoryPagesForward();
				possibleNextTap = true;
				pageTurn.dragging = true;
				textBubble.Close(true);
			
				if (prevButton.gameObject.activeSelf)
				{
					prevButton.GetComponent<GameButton>().Hide(true);
				}
				if (gameButton.gameObject.activeSelf)
				{
					gameButton.GetComponent<GameButton>().Hide(true);
				}
			}
		}
	}

	private void ParseConfig()
	{
		configData = JSONNode.Parse(configFile.text);
	}

	/// <summary>
	/// Wraps past the last page. With 7 pages, index 6 turns to 0.
	/// </summary>
	public void TurnPage()
	{
		int pageIndex = _currentPageIndex + 1;
		if (pageIndex >= numPages)
		{
			pageIndex = 0;
		}
		TurnToPage(pageIndex);
	}

	public void TurnBackPage()
	{
		TurnBackToPage(_currentPageIndex - 1);
	}

	/// <summary>
	/// Input is locked at once. With skip, no animation runs and GotoPage is not called from here.
	/// </summary>
	public void TurnToPage(int index, bool skip = false)
	{
		allowPageTurn = false;
		possibleNextTap = false;
		
		if (skip)
		{
			return;
		}
		
		pageTurn.TurnPage(GotoPage, index);
		
		currentStoryPage.TurnPage();
	}
	
	public void TurnBackToPage(int index)
	{
		// Set before the turn starts so that StopPageTurn, if it comes during the drag, keeps
		// turning backward. GotoPage clears it.
		turningBack = true;

		pageTurn.TurnBackPage(GotoPage, index);
		
		allowPageTurn = false;
		possibleNextTap = false;
	}

	private void StopPageTurn()
	{
		if (pageTurn.dragging)
		{
			allowPageTurn = false;
			pageTurn.dragging = false;

			if (turningBack)
			{
				TurnBackPage();
			}
			else
			{
				TurnPage();
			}
		}
	}

	/// <summary>
	/// Clamps to 0..numPages-1, so -1 becomes 0 and 9 becomes 6, then reloads the pages around the
	/// new index.
	/// </summary>
	public void GotoPage(int pageIndex)
	{
		turningBack = false;
		skipping = false;
		
		if (pageIndex > numPages - 1)
		{
			pageIndex = numPages - 1;
		}
		if (pageIndex < 0)
		{
			pageIndex = 0;
		}
		
		_currentPageIndex = pageIndex;
		StartCoroutine(LoadPages());
	}

	public void GotoNextPage()
	{
		int pageIndex = _currentPageIndex + 1;
		if (pageIndex >= numPages)
		{
			pageIndex = 0;
		}

		GotoPage(pageIndex);
	}

	public void GotoPreviousPage()
	{
		GotoPage(_currentPageIndex - 1);
	}

	public void CurlHandler()
	{
		allowPageTurn = true;
	}

	/// <summary>
	/// Resets the pages to the forward layout and curls again. CurlHandler then gives input back.
	/// </summary>
	public void CurlBackHandler()
	{
		turningBack = false;
		ArrangeStoryPagesForward();
		pageTurn.turning = true;
		pageTurn.Curl(CurlHandler);
	}

	/// <summary>
	/// Pages that are no longer needed are destroyed before UnloadUnusedAssets, so their assets can
	/// be freed. The second AdjustStoryPages then picks up the scenes that were just loaded.
	/// </summary>
	private IEnumerator LoadPages()
	{
		string baseName = currentCharacter.ToString() + "Story";

		AdjustStoryPages();
		AsyncOperation loadingOperation = Resources.UnloadUnusedAssets();
		yield return loadingOperation;

		// Page 0 has no previous page. For index 2, the scenes are "OopsStory2", "OopsStory3" and
		// "OopsStory4".
		if (!previousStoryPage && _currentPageIndex > 0)
		{
			loadingOperation = Application.LoadLevelAdditiveAsync(baseName + _currentPageIndex);
			yield return loadingOperation;
		}
		if (!currentStoryPage)
		{
			loadingOperation = Application.LoadLevelAdditiveAsync(baseName + (_currentPageIndex + 1));
			yield return loadingOperation;
		}
		if (!nextStoryPage)
		{
			int nextIndex = _currentPageIndex + 1;
			if (nextIndex >= numPages)
			{
				nextIndex = 0;
			}
			
			if (skipIndex >= 0)
			{
				nextIndex = skipIndex;
			}
			
			string nextPageName = baseName + (nextIndex + 1);
			loadingOperation = Application.LoadLevelAdditiveAsync(nextPageName);
			yield return loadingOperation;
		}
		
		AdjustStoryPages();
		ArrangeStoryPagesForward();
		
		if (skipIndex < 0)
		{
			StartCoroutine(LoadComplete());
		}
	}

	/// <summary>
	/// The screen fades in only on the first load. Turning is enabled after the curl hint, or
	/// straight away on the last page, which has no curl and no next button.
	/// </summary>
	private IEnumerator LoadComplete()
	{
		if (firstLoad)
		{
			firstLoad = false;
			ScreenFader.instance.FadeIn();
		}
		
		pageTurn.percent = 1f;
		
		if (previousStoryPage)
		{
			previousStoryPage.ResetPage();
		}

		if (nextStoryPage)
		{
			nextStoryPage.ResetPage();
		}

		yield return new WaitForSeconds(0.125f);

		// Story text is looked up as config[character][pageIndex]["text"], with pageIndex counted
		// from 0.
		textBubble.SetText((string)configData[currentCharacter.ToString()][_currentPageIndex]["text"]);

		if (currentStoryPage)
		{
			currentStoryPage.pageIndex = _currentPageIndex;
			currentStoryPage.PlayIntro();
			
			AnalyticsManager.LogScreen(currentCharacter.ToString() + "_Story_" + (_currentPageIndex+1));
		}

		yield return new WaitForSeconds(pageCurlDelay);

		if (_currentPageIndex < numPages - 1)
		{
			pageTurn.Curl(CurlHandler);
		}
		else
		{
			allowPageTurn = true;
		}

		if (_currentPageIndex > 0 && !prevButton.gameObject.activeSelf)
		{
			prevButton.GetComponent<GameButton>().Show(true);
		}

		nextButton.gameObject.SetActive(_currentPageIndex < numPages - 1);
		
		textBubble.Open(true, true);

		PlayVoiceOver();
	}
	
	/// <summary>
	/// Voice clips use the character's display name and the page number counted from 1. Oops on
	/// index 0 plays "Squeaker_page_1" with the base name "Oops".
	/// </summary>
	public void PlayVoiceOver()
	{
		string characterName = currentCharacter.ToString();
		string baseCharacterName = string.Empty;
		
		if (characterName == "Noodle")
		{
			characterName += "neck";
		}
		if (characterName == "Art")
		{
			characterName = "Remmy";
		}
		if (characterName == "Oops")
		{
			characterName = "Squeaker";
		}
		if (characterName == "Pet")
		{
			characterName = "Chewie";
		}

		switch (characterName)
		{
		case "Noodleneck": baseCharacterName = "Noodle"; break;
		case "Remmy": baseCharacterName = "Art"; break;
		case "Goobert": baseCharacterName = "Goobert"; break;
		case "Squeaker": baseCharacterName = "Oops"; break;
		case "Chewie": baseCharacterName = "Pet"; break;
		}

		string storyName = characterName + "_page_" + (_currentPageIndex + 1);
		print (storyName);
		SoundManager.instance.PlayVoiceOver(storyName, baseCharacterName);
	}

	/// <summary>
	/// Handlers are removed before the references are cleared, so replaced pages stop calling
	/// HandleInteraction. Any StoryPage outside the three slots is destroyed. Only the current page
	/// gets a handler.
	/// </summary>
	private void AdjustStoryPages()
	{
		RemoveHandlers();

		previousStoryPage = null;
		currentStoryPage = null;
		nextStoryPage = null;
		
		string baseName = currentCharacter.ToString() + "Story";
		
		StoryPage[] pages = (StoryPage[])FindObjectsOfType(typeof(StoryPage));
		int nextIndex = _currentPageIndex + 1;
		
		if (nextIndex >= numPages)
		{
			nextIndex = 0;
		}
		
		if (skipIndex >= 0)
		{
			nextIndex = skipIndex;
		}
		
		int i;
		int l = pages.Length;
		StoryPage page;
		
		for (i = 0; i < l; i++)
		{
			page = pages[i];
			
			if (page.name == baseName + _currentPageIndex)
			{
				previousStoryPage = page;
			}
			else if (page.name == baseName + (_currentPageIndex + 1))
			{
				currentStoryPage = page;
			}
			else if (page.name == baseName + (nextIndex + 1))
			{
				nextStoryPage = page;
			}
			else
			{
				Destroy(page.gameObject);
			}
		}
		
		AddHandlers();
	}

	private void ArrangeStoryPagesForward()
	{
		int nextIndex = _currentPageIndex + 1;
		if (nextIndex >= numPages)
		{
			nextIndex = 0;
		}
		if (skipIndex >= 0)
		{
			nextIndex = skipIndex;
		}

		if (previousStoryPage)
		{
			previousStoryPage.pageIndex = _currentPageIndex - 1;
			previousStoryPage.InitPage();
			pageTurn.SetContent(pageTurn.prevPageHolder, previousStoryPage.transform);
		}

		if (currentStoryPage)
		{
			currentStoryPage.pageIndex = _currentPageIndex;
			currentStoryPage.InitPage();
			pageTurn.SetContent(pageTurn.currentPageHolder, currentStoryPage.transform);
		}

		if (nextStoryPage)
		{
			nextStoryPage.pageIndex = nextIndex;
			nextStoryPage.InitPage();
			pageTurn.SetContent(pageTurn.nextPageHolder, nextStoryPage.transform);
		}

		pageTurn.percent = 1f;

		pageTurn.Update();
	}

	/// <summary>
	/// Moves every page one slot along: previous becomes current and current becomes next. Percent
	/// 0 starts the turn from the fully turned state.
	/// </summary>
	private void ArrangeStoryPagesBackward()
	{
		int nextIndex = _currentPageIndex + 1;
		if (nextIndex >= numPages)
		{
			nextIndex = 0;
		}
		if (skipIndex >= 0)
		{
			nextIndex = skipIndex;
		}
		
		if (previousStoryPage)
		{
			previousStoryPage.pageIndex = _currentPageIndex - 1;
			previousStoryPage.InitPage();
			pageTurn.SetContent(pageTurn.currentPageHolder, previousStoryPage.transform);
		}
		
		if (currentStoryPage)
		{
			currentStoryPage.pageIndex = _currentPageIndex;
			currentStoryPage.InitPage();
			pageTurn.SetContent(pageTurn.nextPageHolder, currentStoryPage.transform);
		}
		
		if (nextStoryPage)
		{
			nextStoryPage.pageIndex = nextIndex;
			nextStoryPage.InitPage();
			pageTurn.SetContent(pageTurn.prevPageHolder, nextStoryPage.transform);
		}
		
		pageTurn.percent = 0f;
		
		pageTurn.Update();
	}
	
	private void AddHandlers()
	{
		if (currentStoryPage != null)
		{
			currentStoryPage.OnInteraction += HandleInteraction;
		}
	}

	private void RemoveHandlers()
	{
		if (previousStoryPage != null)
		{
			previousStoryPage.OnInteraction -= HandleInteraction;
		}

		if (currentStoryPage != null)
		{
			currentStoryPage.OnInteraction -= HandleInteraction;
		}

		if (nextStoryPage != null)
		{
			nextStoryPage.OnInteraction -= HandleInteraction;
		}
	}

	/// <summary>
	/// The game button appears only after an interaction on the last page.
	/// </summary>
	private void HandleInteraction(StoryPage page)
	{
		if (_currentPageIndex == numPages - 1 && !gameButton.gameObject.activeSelf)
		{
			gameButton.GetComponent<GameButton>().Show(true);
		}
	}
	
	public static string GetCharacterName(StoryCharacter character)
	{
		switch (character)
		{
			case StoryCharacter.Art: return "Remmy";
			case StoryCharacter.Goobert: return "Goobert";
			case StoryCharacter.Noodle: return "Noodle";
			case StoryCharacter.Oops: return "Squeaker";
			case StoryCharacter.Pet: return "Chewie";
		}
		
		return string.Empty;
	}
}
