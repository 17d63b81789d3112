/*
 * Shows a single-button info panel; the OK button and the escape key both run one close routine,
 * which plays the button effect and sound and hands the panel to GUI2D's back navigation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using UniversalMotorbikeRacing;



public class NewVersionInfoGUI : GUI_Base
{
	[Space(20)]
	public	Transform	btn_ok;



	protected override void Update ()
	{
		base.Update();

		if ( GUI2D.Instance.tappedObject!=null )
		{
			if ( GUI2D.Instance.tappedObject==btn_ok )		GUI2D.Instance.StartCoroutine( OnButtonCloseIE() );
		}
	}

	public	IEnumerator	Show()
	{
		gameObject.SetActive( false );
		{
			var	pos	= transform.position;
			pos.y	= 10000;
			transform.position	= pos;
		}


		this.OnEscapePressed	= OnButtonCloseIE;


		yield return GUI2D.Instance.StartCoroutine( base.Show() );
	}



	IEnumerator	OnButtonCloseIE()
	{
		GUI2D.Instance.PlayFX_YellowButtonShine( btn_ok );
		SoundManager.Instance.Play2D( SoundManager.eSoundClip2D.GUI_Button_02 );

		GUI2D.Instance.HandleNavigationBack( this );

		// Nothing is awaited, so the routine finishes in the frame it starts.
		yield break;
	}
}
