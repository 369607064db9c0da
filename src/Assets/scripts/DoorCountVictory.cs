/*
 * Global level state: crystal counts per color, their total, whether a color was completed, which
 * players stand on doors, and the equal-colors flag.
 */
using UnityEngine;

public static class DoorCountVictory {

	public static int countVictory1 =0;
	public static int countVictory2 =0;

	public static bool player1 = false;
	public static bool player2 = false;

	public static bool player1Estan = false;
	public static bool player2Estan = false;

	public static bool playerEquals = false;

	public static int CountTotalPitos = 0;



}
