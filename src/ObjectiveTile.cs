/*
 * A Tile whose Level starts at MaxLevel in Start and drops by one per Collect; ToString shows it
 * as OBJ:level while above zero, else nothing.
 */
using UnityEngine;

public class ObjectiveTile : Tile 
{
    public int MaxLevel;
    public bool CollectOnCombine;
    public bool CollectOnBlast;
    public int ScorePerLevel;
	
    public int Level { get; private set; }
	
    public virtual int Score
	{
		get { return ScorePerLevel; }
	}
	
    protected virtual void Start()
    {
        Level = MaxLevel;
    }
    
    public virtual void Collect()
    {
        Level--;
    }
	
    public override string ToString()
    {
        if (Level > 0)
            return "OBJ:" + Level;
        return string.Empty;
    }
}
