/*
 * Keeps one shared state for a dungeon run: a star count, other counters, a list of cards by
 * position and a list of offered cards. AddCard and UpCard spend stars. SaleCard refunds a star.
 * GetShowCards fills ShowCards with five weighted random copies of the simple cards whose
 * useastrict is 0. A card's weight is odds plus xinmo_odds times passFuBenCount, so xinmo odds
 * count for more as the pass count rises.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerFuBenBase
{
	private int fuBenStar = 5;

	public int fuBenStar_None = 5;

	private int fuBenMoney;

	private int fuBenJewel;

	public List<CardBase> cards = new List<CardBase>();

	public List<int> pos_list = new List<int>();

	private List<CardBase> showCards = new List<CardBase>();

	public float ShowBuyButtonTimer;

	private int passFuBenCount;

	private static PlayerFuBenBase instance;

	public static PlayerFuBenBase Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new PlayerFuBenBase();
			}
			return instance;
		}
	}

	public int FuBenStar
	{
		get
		{
			return fuBenStar;
		}
		set
		{
			fuBenStar = value;
		}
	}

	public int FuBenMoney
	{
		get
		{
			return fuBenMoney;
		}
		set
		{
			fuBenMoney = value;
		}
	}

	public int FuBenJewel
	{
		get
		{
			return fuBenJewel;
		}
		set
		{
			fuBenJewel = value;
		}
	}

	public int PassFuBenCount
	{
		get
		{
			return passFuBenCount;
		}
		set
		{
			// Runs on every set, even to the same value, because the offer weights depend on this
			// count.
			ClearShowCards();
			passFuBenCount = value;
		}
	}

	public List<CardBase> ShowCards
	{
		get
		{
			if (showCards == null)
			{
				showCards = new List<CardBase>();
			}
			return showCards;
		}
		set
		{
			showCards = value;
		}
	}

	public void AddOrDelFuBenStar(int count, OnComplete callBack)
	{
		FuBenStar += count;
		callBack();
	}

	public void UpCard(CardBase cardBase)
	{
		// Needs at least 2 stars, so an upgrade leaves one or more. A star is spent even when the
		// card is not in cards.
		if (fuBenStar - 1 > 0)
		{
			if (cards.Contains(cardBase))
			{
				int index = cards.IndexOf(cardBase);
				cards[index].attack += cardBase.attack;
				cards[index].hp += cardBase.hp;
			}
			FuBenStar--;
		}
	}

	public void SaleCard(CardBase cardBase)
	{
		if (cards.Contains(cardBase))
		{
			int index = cards.IndexOf(cardBase);
			// The slot is nulled, not removed, so the other cards keep their position indexes.
			cards[index] = null;
		}
		// The star is refunded even when the card was not found.
		FuBenStar++;
	}

	public bool AddCard(int pos_id, CardBase cardBase, OnComplete callBack)
	{
		if (fuBenStar - 1 >= 0)
		{
			FuBenStar--;
			// pos_id must already be an index of cards; this method never grows the list.
			cards[pos_id] = cardBase;
			callBack();
			return true;
		}
		return false;
	}

	public void ResPassFuBenCount()
	{
		// The count starts again at 1, not 0.
		PassFuBenCount = 1;
		ClearCards();
		ClearShowCards();
	}

	private void ClearCards()
	{
		for (int i = 0; i < cards.Count; i++)
		{
			cards[i] = null;
		}
	}

	private void ClearShowCards()
	{
		ShowCards.Clear();
	}

	public void GetShowCards()
	{
		ClearShowCards();
		List<CardBase> cardBases = new List<CardBase>();
		foreach (CardBase simple_card in ReadDate.Instance.CardBases.simple_card)
		{
			if (simple_card.useastrict == 0)
			{
				cardBases.Add(simple_card);
			}
		}
		// The five draws are independent, so the same card can be offered twice. Each offer is a
		// copy reset to level 1, with full hp and no weapon.
		for (int i = 0; i < 5; i++)
		{
			int cardInWeight = GetCardInWeight();
			CardBase cardBase = new CardBase(cardBases[cardInWeight]);
			cardBase.maxHP = cardBase.hp;
			cardBase.level = 1;
			cardBase.SetWeaponBase(null);
			ShowCards.Add(cardBase);
		}
	}

	private int GetCardInWeight()
	{
		List<CardBase> cardBases = new List<CardBase>();
		int sum = 0;
		foreach (CardBase simple_card in ReadDate.Instance.CardBases.simple_card)
		{
			if (simple_card.useastrict == 0)
			{
				cardBases.Add(simple_card);
				sum += simple_card.odds + simple_card.xinmo_odds * passFuBenCount;
			}
		}
		// The upper bound of the int Random.Range is exclusive, so roll runs from 1 to sum. The
		// returned index follows the same filter order as the list in GetShowCards.
		int roll = Random.Range(1, sum + 1);
		return GetCardWithId(cardBases, roll);
	}

	private int GetCardWithId(List<CardBase> cardBases, int roll)
	{
		int index = 0;
		// Finds the index whose range (min, max] holds roll. Example: weights 3 and 4 with roll 5.
		// Index 0 covers (0,3], so the search moves on. Index 1 covers (3,7], so the result is 1.
		while (roll <= GetMinValue(cardBases, index) || roll > GetMaxValue(cardBases, index))
		{
			index++;
		}
		return index;
	}

	private int GetMaxValue(List<CardBase> cardBases, int index)
	{
		int sum = 0;
		for (int i = 0; i <= index; i++)
		{
			sum += cardBases[i].odds + cardBases[i].xinmo_odds * passFuBenCount;
		}
		return sum;
	}

	private int GetMinValue(List<CardBase> cardBases, int index)
	{
		int sum = 0;
		for (int i = 0; i < index; i++)
		{
			sum += cardBases[i].odds + cardBases[i].xinmo_odds * passFuBenCount;
		}
		return sum;
	}
}
