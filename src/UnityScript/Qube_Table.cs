/*
 * Static per-stage parameter tables indexed by stage number, each with ten entries and a zero at
 * index 0, read without any instance.
 */
using UnityEngine;

[System.Serializable]
public class Qube_Table : MonoBehaviour
{
	public static int[] X_SizeByStage = new int[] { 0,4,4,5,5,6,7,7,8,9 };
	public static int[] QubeZLengthByStage = new int[] { 0,3,4,4,5,6,6,7,8,9 };
	public static int[] QubeRowByStage = new int[] { 0,9,12,12,15,12,12,7,8,9 };
	public static int[] MountAmountByStage = new int[] { 0,3,4,4,4,4,4,6,6,6 };
	public static int[] InitZ_SizeByStage = new int[] { 0,24,24,24,27,30,30,24,28,30 };
	/// <summary>
	/// At every index, EXMin is no greater than EXMax and FBMin is no greater than FBMax.
	/// </summary>
	public static int[] EXMaxByStage = new int[] { 0,3,4,5,7,11,13,16,20,22 };
	public static int[] EXMinByStage = new int[] { 0,1,2,3,3,5,7,8,10,12 };
	public static int[] FBMaxByStage = new int[] { 0,2,3,4,5,7,8,9,10,13 };
	public static int[] FBMinByStage = new int[] { 0,0,0,1,2,3,3,4,5,6 };
	public virtual void Main()
	{
	}
}
