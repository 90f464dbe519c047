/*
 * An ImageViewer that loads its items with Resources.Load and starts or stops video playback on
 * each sprite alongside the base fade and opacity changes, so only the shown item plays.
 */
using UnityEngine;

public class MovieViewer : ImageViewer
{
	protected override UnityEngine.Object GetTexture( string path ) {
		return Resources.Load( path );
	}

	protected override void SwitchSprites( Sprite forShow, Sprite forHide ) {
		base.SwitchSprites( forShow, forHide );
		forShow.PlayVideo( true );
		forHide.StopVideo();
	}
	
	protected override void ActivateImage( Sprite image ) {
		base.ActivateImage( image );
		image.PlayVideo( true );
	}
	
	protected override void DeactivateImage( Sprite image ) {
		base.DeactivateImage( image );
		image.StopVideo();
	}
}
