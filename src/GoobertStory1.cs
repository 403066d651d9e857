/*
 * Story page that starts the GoobertStory music, gives the shared tube and bubble colors to every
 * tube when the page is set up, and stops the tube sound on reset.
 */
using UnityEngine;

public class GoobertStory1 : StoryPage
{
	public GoobertStory1_Tube[] tubes;
	public Color[] tubeColors;
	public Color[] bubbleColors;
	
	protected override void Start ()
	{
		base.Start();
		
		ScreenFader.PlayScreenMusic("GoobertStory");
	}
	
	protected override void SetupPage()
	{
		base.SetupPage();
		
		foreach (GoobertStory1_Tube tube in tubes) {
			tube.SetColors(tubeColors, bubbleColors);
		}
	}
	
	public override void ResetPage()
	{
		base.ResetPage();
		
		SoundManager.instance.StopSound("sfx_goobert_1_tubes", "SFX", "Goobert");
	}
}
