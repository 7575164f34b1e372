using UnityEngine;


//Native date picker months consts
public enum AndroidMonth {
	/// <summary>
	/// JANUARY is 0 and DECEMBER 11, unlike month numbers 1–12.
	/// </summary>
	JANUARY, 
	FEBRUARY, 
	MARCH, 
	APRIL,
	MAY,
	JUNE,
	JULY,
	AUGUST,
	SEPTEMBER,
	OCTOBER,
	NOVEMBER,
	DECEMBER
};
