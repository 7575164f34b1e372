/*
 * Numbers the in-app product kinds; Consumable is 0, NonConsumable 1, Subscription 2.
 */
using UnityEngine;

public enum AN_InAppType  {
	Consumable = 0,
	NonConsumable = 1,
	Subscription = 2
};
