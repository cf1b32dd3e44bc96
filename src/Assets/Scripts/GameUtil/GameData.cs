/*
 * Plain data holders used by the games: spin and game history records, per-seat and per-group
 * bets, report rows, payslip rows, result history, reset state and a ticket id, plus two empty
 * exception types. The classes hold no logic, and each constructor copies its arguments straight
 * into public fields. The lists given to GameHistory are stored by reference, so later changes to
 * those lists show through it. Bet handlers elsewhere test the two exceptions by type to choose a
 * status message.
 */
using System.Collections.Generic;

namespace GameUtil
{
	/// <summary>
	/// One past spin, with its lucky number kept as text and its bonus spin count.
	/// </summary>
	public class SpinHistory
	{
		public string luckyNo;
		public int bonusSpin;

		public SpinHistory (string luckyNo, int bonus)
		{
			this.luckyNo = luckyNo;
			this.bonusSpin = bonus;
		}
	}

	/// <summary>
	/// Win totals split by bet kind; it has no constructor, so every field starts at zero.
	/// </summary>
	public class TotalWinAmount
	{
		public int singleWin;
		public int doubleWin;
		public int tripleWin;
		public int andarWin;
		public int baharWin;
	}

	public class Bets
	{
		/// <summary>
		/// Seat is kept as a string label, not a number.
		/// </summary>
		public string seatNo;
		public int chips;
		public double prize;

		public Bets (string seatNo, int chips, double prize)
		{
			this.seatNo = seatNo;
			this.chips = chips;
			this.prize = prize;
		}
	}

	public class GroupBets
	{
		/// <summary>
		/// Like Bets, plus the name of the group the bet was placed through.
		/// </summary>
		public string group;
		public string seatNo;
		public int chips;
		public double prize;

		public GroupBets (string group, string seatNo, int chips, double prize)
		{
			this.group = group;
			this.seatNo = seatNo;
			this.chips = chips;
			this.prize = prize;
		}
	}

	public class GameHistory
	{
		public int playedChips;
		public int winChips;
		public string gameId;
		public int bonusSpin;
		public string luckyNo;
		public List<Bets> singleBets;
		public List<Bets> doubleBets;
		public List<Bets> tripleBets;
		public List<GroupBets> groupBets;

		public GameHistory (int playedChips, int winChips, string gameId, int bonusSpin, string luckyNo,
			List<Bets> singleBets, List<Bets> doubleBets, List<Bets> tripleBets, List<GroupBets> groupBets)
		{
			this.playedChips = playedChips;
			this.winChips = winChips;
			this.gameId = gameId;
			this.bonusSpin = bonusSpin;
			this.luckyNo = luckyNo;
			this.singleBets = singleBets;
			this.doubleBets = doubleBets;
			this.tripleBets = tripleBets;
			this.groupBets = groupBets;
		}
	}

	/// <summary>
	/// One report row: the date is kept as text and every amount as a double.
	/// </summary>
	public class ReportObject
	{
		public string date;
		public double playChips;
		public double wonChips;
		public double claimedChips;
		public double unclaimedChips;
		public double stockezPoint;
		public double ntpPoint;

		public ReportObject (string date, double playChips, double wonChips, double claimedChips, double unclaimedChips, double stockezPoint, double ntpPoint)
		{
			this.date = date;
			this.playChips = playChips;
			this.wonChips = wonChips;
			this.claimedChips = claimedChips;
			this.unclaimedChips = unclaimedChips;
			this.stockezPoint = stockezPoint;
			this.ntpPoint = ntpPoint;
		}
	}

	public class PayslipSlot
	{
		public string seat;
		public int chip;
		public int winPrize;

		public PayslipSlot (string seat, int chip, int winPrize)
		{
			this.seat = seat;
			this.chip = chip;
			this.winPrize = winPrize;
		}
	}

	public class ResultHistory
	{
		public string date;
		public string result;
	}

	public class ResetData
	{
		public bool hasData;
		public string spinNo;
		public int gameTime;
		public string nextSpin;
	}

	public class MultiBet
	{
		public string ticketID;
	}

	/// <summary>
	/// Carries no data; callers branch on the exception type alone, as the OnError handlers do.
	/// </summary>
	public class NotEnoughCoinsException : System.Exception
	{
	}

	public class MaxLimitReachedException : System.Exception
	{
	}
}
