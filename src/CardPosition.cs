/*
 * Plain serializable record of one card's placement (x, y, rot) plus its no, type and value
 * fields.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class CardPosition
{
	public int no;
	public float x, y;
	public float rot;
	public string type;
	public int value;
}
