/*
 * Shows a notice with a single OK button; OK or the escape key closes every GUI and then loads the
 * main scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using UniversalMotorbikeRacing;



public class MultiplayerUnlockedGUI : GUI_Base
{
	public	Transform	btn_ok;



	public	void	Init()
	{
	}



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
		// The panel is deactivated and placed at y = 10000 before base.Show takes over.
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
		SoundManager.Instance.Play2D( SoundManager.eSoundClip2D.GUI_Button_02 );

		// The scene change waits until every GUI has finished closing.
		yield return GUI2D.Instance.StartCoroutine( GUI2D.Instance.CloseAll(true) );
		Application.LoadLevel( (int)eScene.main );
	}
}
