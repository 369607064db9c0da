/*
 * Shared count of occupied color matchers and a flag that lets the matcher rule fire once.
 */
using UnityEngine;

public static class ColorMatcherList {

	public static bool EventFinish = false;
	public static int countTotal = 0;

}
