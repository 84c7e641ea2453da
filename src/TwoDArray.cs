/*
 * Looks up a symmetric relation value between two FRACTION members, either from a full 4x4 matrix
 * or from a triangular jagged array that stores each pair once; pressing G logs the triangular
 * lookup for the two inspector fields.
 */
using UnityEngine;

public class TwoDArray : MonoBehaviour
{
  private static readonly int[][] relation2 = new int[4][]
  {
    new int[1] { 1 },
    new int[2]{ -1, 1 },
    new int[3]{ -1, -1, 1 },
    new int[4]{ 0, 0, 0, 1 }
  };
  private static readonly int[,] relation1 = new int[4, 4]
  {
    {
      1,
      -1,
      -1,
      0
    },
    {
      -1,
      1,
      -1,
      0
    },
    {
      -1,
      -1,
      1,
      0
    },
    {
      0,
      0,
      0,
      1
    }
  };
  public TwoDArray.FRACTION fraction1;
  public TwoDArray.FRACTION fraction2;

  public static int GetRelation1(TwoDArray.FRACTION prima, TwoDArray.FRACTION secondo)
  {
    return TwoDArray.relation1[(int) prima, (int) secondo];
  }

  public static int GetRelation2(TwoDArray.FRACTION prima, TwoDArray.FRACTION secondo)
  {
    int firstIndex = (int) prima;
    int secondIndex = (int) secondo;
    // Orders the pair so the larger index picks the row; e.g. MIN (1) and HUM (0) read
    // relation2[1][0], which is -1, matching relation1[1,0].
    if (firstIndex <= secondIndex)
      return TwoDArray.relation2[secondIndex][firstIndex];
    return TwoDArray.relation2[firstIndex][secondIndex];
  }

  private void Start()
  {
  }

  private void Update()
  {
    if (!Input.GetKeyDown(KeyCode.G))
      return;
    UnityEngine.Debug.Log(TwoDArray.GetRelation2(this.fraction1, this.fraction2));
  }

  public enum FRACTION
  {
    HUM,
    MIN,
    BAN,
    ANI,
  }
}
