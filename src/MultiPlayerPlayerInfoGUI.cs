/*
 * Fills one player's card on the multiplayer versus screen: Init shows name, rank, player picture
 * and the bike's name and picture, and InitResults later switches the card to its winner or loser
 * state.
 */
using System;
using UnityEngine;
using UniversalMotorbikeRacing;

public class MultiplayerPlayerInfoGUI : MonoBehaviour
{
	[Header("Basic")]
	public	TextMesh	txt_name;
	public	TextMesh	txt_wins;
	public	TextMesh	txt_rank;
	public	TextMesh	txt_bikename;
	public	MeshRenderer	pic_bike;

	public	MeshRenderer	pic_player;


	[Header("Results")]
	public	GameObject	go_winner;

	public	GameObject	go_loser;
	public	TextMesh	txt_cash;
	public	TextMesh	txt_cash_loser;

	public	Transform	btn_loser_video;


	[NonSerialized]
	public	MultiplayerVersusGUI.MultiplayerPlayerInfo	info;



	public	void	Init( MultiplayerVersusGUI.MultiplayerPlayerInfo info )
	{
		this.info = info;

		txt_name.SetText( info.name );

		RefreshRank( info.wins, info.rank );

		RefreshPic( info.pic );



		BikeData bd	= BikeDatas.GetBikeDataByID( info.bikeID );
		txt_bikename.SetText( bd.Name );
		// The bike picture is looked up in Resources as "pic_" plus the bike's prefab name.
		pic_bike.material.mainTexture = Resources.Load<Texture2D>( "pic_" + bd.PrefabName );
	}

	public	void	RefreshRank( int wins, int rank )
	{
		// A rank below 1 means no ranking, so both rank and wins show N/A.
		if ( rank<1 )
		{
			txt_rank.SetText( "N/A" );
			txt_wins.SetText( "N/A" );
		}
		else
		{
			txt_rank.SetText( "#"		+Util.FormatCash(rank) );
			txt_wins.SetText( wins.ToString() );
		}
	}

	public	void	RefreshPic( Texture2D pic )
	{
		// A null picture keeps the texture already shown.
		if ( pic!=null )
		{
			pic_player.material.mainTexture	= pic;
		}
	}



	public	void	InitResults( bool isLocal, bool isWinner, int winnerCash )
	{
		go_winner.SetActive( isWinner );
		go_loser.SetActive( !isWinner );

		// The video button appears only for the local player who lost; both cash texts show the
		// winner's amount.
		btn_loser_video.gameObject.SetActive( isLocal && !isWinner );

		txt_cash.SetText( "$"+Util.FormatCash(winnerCash) );
		txt_cash_loser.SetText( "+$"+Util.FormatCash(winnerCash) );
	}
}
