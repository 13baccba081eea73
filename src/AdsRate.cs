/*
 * Picks one of nine ad networks at random by integer percentage weights.
 * CulculatePresenetByRemaining first hands the weight of advertisers missing from a pool to those
 * in it, in proportion to their own weights. GetRandomAdvertiser then draws against the running
 * sums of the weights. AdsManager builds a fresh instance from a server rate table for each show
 * and calls the two methods in that order, so a draw sees only the rescaled weights.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class AdsRate{
	/// <summary>
	/// Weights are floats so the proportional shares added during rescaling keep their fractions;
	/// the constructor takes whole numbers.
	/// </summary>
	private float admobRate;
	private float applovinRate;
	private float chartboostRate;
	private float unityadsRate;
	private float adcolonyRate;
	private float vungleRate;
	private float supersonicRate;
	private float otherGamesRate;
	private float directAdsRate;
	
	public enum Advertisers
	{
		Admob,
		Chartboost,
		Applovin,
		SuperSonic,
		Vungle,
		AdColony,
		UnityAds,
		OtherGames,
		DirectAds
	}

	public AdsRate(int admobRate,int applovinRate,int chartboostRate,int unityadsRate,int adcolonyRate,
	               int vungleRate,int supersonicRate,int otherGamesRate,int directAdsRate){
		this.admobRate = admobRate;
		this.applovinRate = applovinRate;
		this.chartboostRate = chartboostRate;
		this.unityadsRate = unityadsRate;
		this.adcolonyRate = adcolonyRate;
		this.vungleRate = vungleRate;
		this.supersonicRate = supersonicRate;
		this.otherGamesRate = otherGamesRate;
		this.directAdsRate = directAdsRate;
	}

	/// <summary>
	/// Draws 0 to 99 and returns the first advertiser whose running sum exceeds the draw, in the
	/// order Admob, Applovin, Chartboost, UnityAds, AdColony, Vungle, SuperSonic, OtherGames.
	/// Anything left falls to DirectAds, so weights totalling under 100 give DirectAds the rest.
	/// Example: with Admob 30, Applovin 50 and the others 0, draws 0–29 give Admob, 30–79 Applovin
	/// and 80–99 DirectAds.
	/// </summary>
	public Advertisers GetRandomAdvertiser(){
		int randomNumber = UnityEngine.Random.Range (0,100);
		if (randomNumber < admobRate) {
			return Advertisers.Admob;
		} else if (randomNumber < admobRate + applovinRate) {
			return Advertisers.Applovin;
		} else if (randomNumber < admobRate + applovinRate + chartboostRate) {
			return Advertisers.Chartboost;
		} else if (randomNumber < admobRate + applovinRate + chartboostRate + unityadsRate) {
			return Advertisers.UnityAds;
		} else if (randomNumber < admobRate + applovinRate + chartboostRate + unityadsRate + adcolonyRate) {
			return Advertisers.AdColony;
		} else if (randomNumber < admobRate + applovinRate + chartboostRate + unityadsRate + adcolonyRate + vungleRate) {
			return Advertisers.Vungle;
		} else if (randomNumber < admobRate + applovinRate + chartboostRate + unityadsRate + adcolonyRate + vungleRate + supersonicRate) {
			return Advertisers.SuperSonic;
		} else if (randomNumber < admobRate + applovinRate + chartboostRate + unityadsRate + adcolonyRate + vungleRate + supersonicRate + otherGamesRate) {
			return Advertisers.OtherGames;
		}else{
			return Advertisers.DirectAds;
		}
	}

	/// <summary>
	/// The first pass adds the nonzero weights of advertisers in remaining to presenetSum and those
	/// of absent ones to noAdsSum. The second pass turns each present weight w into w + w /
	/// presenetSum * noAdsSum and sets each absent one to 0, keeping the total. Example: Admob 20,
	/// Applovin 30, Chartboost 50 with remaining {Applovin, Chartboost} give sums 80 and 20, then
	/// Applovin 37.5, Chartboost 62.5 and Admob 0.
	/// </summary>
	public void CulculatePresenetByRemaining(List<Advertisers>remaining) {
		var advsList = new List<Advertisers> { 
			Advertisers.Admob,
			Advertisers.Chartboost,
			Advertisers.Applovin,
			Advertisers.SuperSonic,
			Advertisers.Vungle,
			Advertisers.AdColony,
			Advertisers.UnityAds,
			Advertisers.OtherGames,
			Advertisers.DirectAds
		};
		float presenetSum = 0;
		float noAdsSum = 0;
		foreach (Advertisers adv in advsList) {
			switch(adv){
			case Advertisers.Admob:
				// Zero weights are skipped in both passes, so an advertiser with no share never
				// gains one, present or not.
				if (admobRate != 0) {
					if (remaining.Contains(Advertisers.Admob)) {
						presenetSum +=  admobRate;
					} else {
						noAdsSum +=  admobRate;
					}
				}
				break;
			case Advertisers.Chartboost:
				if (chartboostRate != 0) {
					if (remaining.Contains(Advertisers.Chartboost)) {
						presenetSum +=  chartboostRate;
					} else {
						noAdsSum +=  chartboostRate;
					}
				}
				break;
			case Advertisers.Applovin:
				if (applovinRate != 0) {
					if (remaining.Contains(Advertisers.Applovin)) {
						presenetSum +=  applovinRate;
					} else {
						noAdsSum +=  applovinRate;
					}
				}
				break;
			case Advertisers.SuperSonic:
				if (supersonicRate != 0) {
					if (remaining.Contains(Advertisers.SuperSonic)) {
						presenetSum +=  supersonicRate;
					} else {
						noAdsSum +=  supersonicRate;
					}
				}
				break;
			case Advertisers.Vungle:
				if (vungleRate != 0) {
					if (remaining.Contains(Advertisers.Vungle)) {
						presenetSum +=  vungleRate;
					} else {
						noAdsSum +=  vungleRate;
					}
				}
				break;
			case Advertisers.AdColony:
				if (adcolonyRate != 0) {
					if (remaining.Contains(Advertisers.AdColony)) {
						presenetSum +=  adcolonyRate;
					} else {
						noAdsSum +=  adcolonyRate;
					}
				}
				break;
			case Advertisers.UnityAds:
				if (unityadsRate != 0) {
					if (remaining.Contains(Advertisers.UnityAds)) {
						presenetSum +=  unityadsRate;
					} else {
						noAdsSum +=  unityadsRate;
					}
				}
				break;
			case Advertisers.OtherGames:
				if (otherGamesRate != 0) {
					if (remaining.Contains(Advertisers.OtherGames)) {
						presenetSum +=  otherGamesRate;
					} else {
						noAdsSum +=  otherGamesRate;
					}
				}
				break;
			case Advertisers.DirectAds:
				if (directAdsRate != 0) {
					if (remaining.Contains(Advertisers.DirectAds)) {
						presenetSum +=  directAdsRate;
					} else {
						noAdsSum +=  directAdsRate;
					}
				}
				break;
			}
		}
		// Nothing is missing, so the weights stay as they are. If instead every nonzero weight is
		// missing, the second pass only zeroes them and never divides by presenetSum, and every
		// later draw returns DirectAds.
		if (noAdsSum == 0) {return;}
		foreach (Advertisers adv in advsList) {
			switch(adv){
			case Advertisers.Admob:
				if (admobRate != 0) {
					if (remaining.Contains(Advertisers.Admob)) {
						admobRate +=  admobRate/presenetSum * noAdsSum;
					} else {
						admobRate = 0;
					}
				}
				break;
			case Advertisers.Chartboost:
				if (chartboostRate != 0) {
					if (remaining.Contains(Advertisers.Chartboost)) {
						chartboostRate +=  chartboostRate/presenetSum * noAdsSum;
					} else {
						chartboostRate = 0;
					}
				}
				break;
			case Advertisers.Applovin:
				if (applovinRate != 0) {
					if (remaining.Contains(Advertisers.Applovin)) {
						applovinRate +=  applovinRate/presenetSum * noAdsSum;
					} else {
						applovinRate = 0;
					}
				}
				break;
			case Advertisers.SuperSonic:
				if (supersonicRate != 0) {
					if (remaining.Contains(Advertisers.SuperSonic)) {
						supersonicRate +=  supersonicRate/presenetSum * noAdsSum;
					} else {
						supersonicRate = 0;
					}
				}
				break;
			case Advertisers.Vungle:
				if (vungleRate != 0) {
					if (remaining.Contains(Advertisers.Vungle)) {
						vungleRate +=  vungleRate/presenetSum * noAdsSum;
					} else {
						vungleRate = 0;
					}
				}
				break;
			case Advertisers.AdColony:
				if (adcolonyRate != 0) {
					if (remaining.Contains(Advertisers.AdColony)) {
						adcolonyRate +=  adcolonyRate/presenetSum * noAdsSum;
					} else {
						adcolonyRate = 0;
					}
				}
				break;
			case Advertisers.UnityAds:
				if (unityadsRate != 0) {
					if (remaining.Contains(Advertisers.UnityAds)) {
						unityadsRate +=  unityadsRate/presenetSum * noAdsSum;
					} else {
						unityadsRate = 0;
					}
				}
				break;
			case Advertisers.OtherGames:
				if (otherGamesRate != 0) {
					if (remaining.Contains(Advertisers.OtherGames)) {
						otherGamesRate +=  otherGamesRate/presenetSum * noAdsSum;
					} else {
						otherGamesRate = 0;
					}
				}
				break;
			case Advertisers.DirectAds:
				if (directAdsRate != 0) {
					if (remaining.Contains(Advertisers.DirectAds)) {
						directAdsRate +=  directAdsRate/presenetSum * noAdsSum;
					} else {
						directAdsRate = 0;
					}
				}
				break;
			}
		}
	}
}
