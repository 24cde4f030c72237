/*
 * Holds a level number paired with its description text.
 */
using UnityEngine;

public class ArmyDescribe
{
    public int level;
    public string describe;
    public ArmyDescribe(int lev, string des)
    {
        level = lev;
        describe = des;
    }
}
