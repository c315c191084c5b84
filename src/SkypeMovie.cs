/*
 * Scene step that, in SetData, plays the movie named in its SkypeData full screen unless the
 * channel is kSDK with SDK sound off, then reports completion; Start loads the TutorialSequence
 * level.
 */
using UnityEngine;
using Zenmetor.Plugins.AZalvodor;



public class SkypeMovie : SkypeScene
{
	const string GGN_MOVIE_FILENAME = "GGN_Open_640x480.mov";
	
	private bool _isComplete = false;
	
	
	private void Start()
	{
		if( AZalvodorTools.Settings.GetChannel() != ZalvodorChannelType.kSDK || AZalvodorTools.IAP.GetIsSdkSoundEnabled() )
		{
			Proceed();
		}
		else
		{
			Proceed();
		}
	}
	
	
	public override void SetData( SkypeData data, bool canAbort )
	{
		_isComplete = false;
		
		// Playback is skipped only for the kSDK channel when SDK sound is disabled.
		if( AZalvodorTools.Settings.GetChannel() != ZalvodorChannelType.kSDK || AZalvodorTools.IAP.GetIsSdkSoundEnabled() )
		{
			Debug.Log( "Play movie: " + data.MovieFilename );
			Handheld.PlayFullScreenMovie( data.MovieFilename, Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);
		}
		
		// Set after the playback call, so completion is reported even when no movie played.
		_isComplete = true;
	}
	
	
	public override bool IsComplete()
	{
		return _isComplete;
	}
	
	
	private void Proceed()
	{
		Application.LoadLevel( "TutorialSequence" );
	}
}
