/*
 * Holds a row number on a block object in the scene.
 */
using UnityEngine;

namespace GakeNeko{
  public class RowBlock : MonoBehaviour {

    public int rowNo;
  }
}
