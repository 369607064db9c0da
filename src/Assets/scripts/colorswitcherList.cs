/*
 * Shared count of occupied color switchers and a flag that stops repeated swaps.
 */
using UnityEngine;

public static class colorswitcherList {

	public static bool EventFinish = false;
	public static int countTotal = 0;


}
