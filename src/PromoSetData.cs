/*
 * Serializable records for promotion tracking. A set keeps its own show and purchase history plus
 * one PromoItemData per product, with dates held as strings.
 */
using System;
using System.Collections.Generic;
using Lanretor.PlayFab;
using Lanretor.Util;
using UnityEngine;

[Serializable]
public class PromoItemData
{
	public string productID;
	public string lastShownDate;
	public List<string> purchaseDates = new List<string>();
}

[Serializable]
public class PromoSetData
{
	public string setID;
	public string lastShownDate;
	public int lastShownItemIndex;
	public List<string> purchaseDates = new List<string>();
	public List<PromoItemData> items = new List<PromoItemData>();
}
