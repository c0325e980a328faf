/*
 * Holds a DungeonBase on a scene object for other scripts to read.
 */
using UnityEngine;

public class DunGeon : MonoBehaviour
{
    private DungeonBase dungeonBase;

    public DungeonBase DungeonBase { get => dungeonBase; set => dungeonBase = value; }

}
