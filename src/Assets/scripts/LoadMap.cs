/*
 * Data built by GameMaster.LoadXMLLevel. A map holds one fragment per non-zero grid cell, giving
 * its column, row and zero-based elevation, plus at most one object placed on it.
 */
using UnityEngine;
using System.Collections.Generic;

public class BigMap
{
	public List<fragmentMap> listMapFragments	{ get; set; }
	public string nameMap						{ get; set; }
	public int width							{ get; set; }
	public int height							{ get; set; }

}
public class fragmentMap
{
	public int Elevation				{ get; set; }
	public int vertical					{ get; set; }
	public int Horizontal				{ get; set; }
	public ObjetsGame objetGame			{ get; set; } 
}

public class ObjetsGame
{
	public string name					{ get; set; }
	public string id					{ get; set; }
	public string typeObjet				{ get; set; }
	public int x						{ get; set; }
	public int y						{ get; set; }
}
