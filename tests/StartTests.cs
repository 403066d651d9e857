/*
 * Checks app start-up: content downloads for every story character, failure reporting when a
 * bundle is missing from a local folder or never answered over loopback HTTP, and the redirect to
 * HomeScreen for locked characters until they are unlocked. The download source is switched with
 * GAMES_CONTENT_URL, which every switch clears in a finally block, so later Start calls use the
 * default source even if a start throws.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class StartTests : World
{
	[Fact]
	public void StartDownloadsEveryCharacterAndTapGoesToSelectScreen()
	{
		Start("HomeScreen");
		Player.Wait(1f);
		// One second after start, every StoryCharacter value has to report a complete download,
		// and five distinct characters have to be available.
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
		// Mirrors the Content tree into the test's data folder, keeping relative paths but leaving
		// out Pet's bundle, so only Pet is missing.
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
		// Oops still completes, so the missing bundle fails only its own character.
		Assert.True(AssetsManager.instance.DidCharacterDownloadComplete("Oops"));
		Assert.Contains(Player.Lines, l => l.Contains("CharacterDownloadFailed: Pet"));

		// Over loopback http, Oops's add-on missing and Pet's bundle never answered: Pet times out on its own download, not on Oops's failed add-on.
		File.Delete(Path.Combine(content, "1_0_0", "ios", "OopsGame_1_0_0.unity3d"));
		// Binding port 0 gets a free port from the system; the probe is stopped so the
		// HttpListener can take that port.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		HttpListener server = new HttpListener();
		server.Prefixes.Add(url);
		server.Start();
		Task.Run(() =>
		{
			// Serves files from the copied folder by URL path. Pet's bundle request is left
			// without a response, so the client keeps waiting, and a missing file such as Oops's
			// deleted add-on gets a 404.
			while (server.IsListening)
			{
				HttpListenerContext c = server.GetContext();
				string file = Path.Combine(content, c.Request.Url.AbsolutePath.TrimStart('/'));
				if (file.EndsWith("Pet_1_0_0.unity3d"))
					continue;
				if (File.Exists(file))
					c.Response.OutputStream.Write(File.ReadAllBytes(file));
				else
					c.Response.StatusCode = 404;
				c.Response.Close();
			}
		});
		Environment.SetEnvironmentVariable("GAMES_CONTENT_URL", url);
		try
		{
			Start("HomeScreen");
			// The server runs on a real thread, so frames are stepped with real 20 ms sleeps, at
			// most 5000 times or about 100 s, until a line mentions Pet's bundle. The 11 s wait
			// afterwards lets Pet's timeout expire.
			for (int i = 0; i < 5000 && !Player.Lines.Exists(l => l.Contains("Pet_1_0_0")); i++)
			{
				Thread.Sleep(20);
				Engine.Step(Player.Frame);
			}
			Player.Wait(11f);
		}
		finally
		{
			Environment.SetEnvironmentVariable("GAMES_CONTENT_URL", null);
			server.Stop();
		}
		Assert.Contains("[Warning] AssetsManager: CharacterDownloadFailed: Oops, reason: Addon Download Error", Player.Lines);
		Assert.Contains("[Warning] AssetsManager: CharacterDownloadFailed: Pet, reason: Character Time Out", Player.Lines);
	}

	[Fact]
	public void ALockedCharactersGameOrStoryOpensHomeScreenUntilTheSelectScreenUnlocksIt()
	{
		// Starting a locked character's game or story lands on HomeScreen with the unlock hint;
		// once Art is unlocked, ArtGame loads.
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
