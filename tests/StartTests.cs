using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : World
{
	[Fact]
	public void StartDownloadsEveryCharacterAndTapGoesToSelectScreen()
	{
		Start("HomeScreen");
		Player.Wait(1f);
		foreach (StoryCharacter c in Enum.GetValues(typeof(StoryCharacter)))
			Assert.True(AssetsManager.instance.DidCharacterDownloadComplete(c.ToString()), c + " downloaded");
		Assert.Equal(5, AssetsManager.instance.availableCharacters.Distinct().Count());
		Assert.Contains("GA: start session", Player.Lines);
		Player.Tap("HomeScreen");
		Player.Wait(1f);
		Assert.Equal("SelectScreen", Application.loadedLevelName);
	}

	[Fact]
	public void BundleMissingFromTheContentFolderIsAFailedDownload()
	{
		string content = Path.Combine(dataFolder, "content");
		foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Content"), "*", SearchOption.AllDirectories))
		{
			string target = Path.Combine(content, Path.GetRelativePath(Path.Combine(AppContext.BaseDirectory, "Content"), file));
			Directory.CreateDirectory(Path.GetDirectoryName(target));
			if (!file.EndsWith("Pet_1_0_0.unity3d"))
				File.Copy(file, target);
		}
		Environment.SetEnvironmentVariable("GAMES_CONTENT_URL", new Uri(content).AbsoluteUri);
		try
		{
			Start("HomeScreen");
			Player.Wait(1f);
		}
		finally
		{
			Environment.SetEnvironmentVariable("GAMES_CONTENT_URL", null);
		}
		Assert.True(AssetsManager.instance.DidCharacterDownloadFail("Pet"));
		Assert.True(AssetsManager.instance.DidCharacterDownloadComplete("Oops"));
		Assert.Contains(Player.Lines, l => l.Contains("CharacterDownloadFailed: Pet"));
	}

	[Fact]
	public void ALockedCharactersGameOrStoryOpensHomeScreenUntilTheSelectScreenUnlocksIt()
	{
		Start("ArtGame");
		Assert.Equal("HomeScreen", Application.loadedLevelName);
		Assert.Contains("Art is locked: unlock it on the select screen with its code or 30 trophies", Player.Lines);
		Start("StoryScreen:Pet");
		Assert.Equal("HomeScreen", Application.loadedLevelName);
		Unlock("Art");
		Start("ArtGame");
		Player.Wait(1f);
		Assert.Equal("ArtGame", Application.loadedLevelName);
	}
}
