/*
 * Declares the contract a game front end implements. It has read-only game time and name,
 * front-end calls to init, stop, clear and time a game, and callbacks that receive backend
 * replies. Some callbacks take SmartFoxServer objects (SFSObject, ISFSObject, ISFSArray) and leave
 * field extraction to the implementer. Others get values already unpacked, such as balance and
 * in-play amounts. Being internal, the interface can only be implemented or used inside its own
 * assembly.
 */
using System.Collections.Generic;

using Sfs2X;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;

namespace GameUtil
{
	internal interface GameCentre
	{
		int gameTimeR
		{
			get;
		}

		string gameNameR
		{
			get;
		}

		//FrontEnd Function
		void StopGame ();
		void UpdateGameTimer (int v, bool hideTimer);
		void ClearGame ();
		void InitGame (string gameID);

		//Service Request Response from Backend
		void UpdateInitResponse (int balance, int inplay, string roomID, int gameTime, string rules, int singleBetLimit, int doubleBetLimit, int tripleBetLimit, bool powerSpinMode, int powerSpinValue, List<SpinHistory> spinHistory, bool gameStarted);
		void UpdateLuckyResponse (string luckyNumber, bool hasWin, int winAmount, TotalWinAmount TWA, List<SpinHistory> spinHistory, int bal, string gID, bool powerSpinM, int powerSpinV);
		/// <summary>
		/// Gets the command name with the raw payload; stop and not-claimed replies share this
		/// shape.
		/// </summary>
		void UpdateCheckNetworkResponse (string cmd, SFSObject obj);
		void UpdateStopResponse (string cmd, SFSObject obj);
		void UpdateBonusResponse (bool powerMode, int powerValue);
		void UpdateResetResponse (string roomID, int gameTime);
		void UpdateBetSavedResponse (GameHistory ticketData, int balance, string ticketID, string nextSpinHis);
		void UpdateClaimTicketResponse (string ticketID, int bal);
		void UpdateAutoClaimResponse (bool autoC);
		void UpdateClaimTodayTicketResponse (int bal);
		void UpdateNotClaimedResponse (string cmd, SFSObject obj);
		void UpdateDeleteResponse (string tid, int balance);

		//Bet Response
		void UpdateBetNotSavedResponse (int bal);
		void UpdateBetResponse (int bal, int betInplay);
		void UpdateStopBettingResponse ();
		void UpdateClearResponse(int bal, int betInplay);
		void UpdateBettingResponse(ISFSObject dt, int bal, int betInplay);
		/// <summary>
		/// The raw seat array comes alongside already-extracted balance and in-play totals.
		/// </summary>
		void UpdateDoubleResponse(int bal, int betInplay, ISFSArray seatsChipsDoubeArr);

		void UpdateAdjustPointResponse(int aPoint);
		void UpdateTransferPointResponse(int tPoint);
	}
}
