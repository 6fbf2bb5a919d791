/*
 * Collects per-type statistics for a game board and turns them into adjusted drop chances. Init
 * sizes every array by the highest cube type id plus one, stores each drop chance at its type's
 * index and derives each type's optimal share of the board. Analyze then has the board refill
 * counts, ratios and combine chances. AdjustDropChance passes one type's figures to DropAISettings
 * and either shifts that type's adjusted chance from its original value or restores it. Init must
 * come first, and AdjustDropChance works from the last Analyze.
 */
using System.Linq;
using System.Text;
using UnityEngine;

// board analyzer for calculating statistics in given board context.
public class BoardAnalyzer<T>
{
    // board instance.
    private GameBoard<T> gameBoard;

    // counting of each cube.
    private int[] counts;
    // ratio calculation.
    private float[] ratios;
    // standard ratio of each cube.
    private float[] optimalRatios;
    // chance of each cube.
    private float[] chances;
    // drop chance of each cube.
    private float[] originalDropChance;
    // adjusting cube drop chance.
    private float[] adjustedDropChance;

    // number of cube type
    private int NumberOfCubeTypes()
    {
        int ret = 0;

        for (int i = 0; i < this.originalDropChance.Length; i ++)
        {
            // A type counts as present only when its original chance exceeds float.Epsilon, so
            // unused indexes between type ids are excluded.
            if (this.originalDropChance [i] > float.Epsilon)
            {
                ret++;
            }
        }
        return ret;
    }

    // initialize.
    public void Init(GameBoard<T> _gameBoard, int[] cubeTypes, float[] dropChance )
    {
        this.gameBoard              = _gameBoard;

        // finding out the max number
        int maxTypeNumber            = 0;
        foreach( var i in cubeTypes )
        {
            if( i > maxTypeNumber )
            {
                maxTypeNumber       = i;
            }
        }
        // Arrays are indexed by type id, so their length is the largest id plus one; types {0, 2,
        // 5} give length 6, with indexes 1, 3 and 4 left at zero.
        maxTypeNumber++;

        // resize.
        this.counts                 = new int[ maxTypeNumber ];
        this.ratios                 = new float[ maxTypeNumber ];
        this.optimalRatios          = new float[ maxTypeNumber ];
        this.chances                = new float[ maxTypeNumber ];
        this.originalDropChance     = new float[ maxTypeNumber ];
        for (var i = 0; i < dropChance.Length; i ++)
        {
            // dropChance[i] belongs to type cubeTypes[i]; the two arrays are read in parallel.
            originalDropChance[cubeTypes[i]] = dropChance [i];
        }
        this.adjustedDropChance     = (float[]) originalDropChance.Clone ();

        int totalSpaces             = this.gameBoard.Width * this.gameBoard.Height;
        float averageNum            = (float)totalSpaces / this.NumberOfCubeTypes();

        for( int i = 0; i < originalDropChance.Length; i ++ )
        {
            float num               = ( totalSpaces * ( originalDropChance[i] / 100f ) );
            // Example: an 8 by 8 board with three types averages 64 / 3 = 21.33 spaces per type; a
            // 40 percent type expects 25.6 and gets an optimal ratio of 1.2, while a 30 percent
            // type gets 0.9.
            optimalRatios[i]        = num / averageNum;
        }
    }

    // analyze cube collections.
    public void Analyze( GameBoard<T>.GetCubeTypeDelegate getType, GameBoard<T>.CanHoldCubeInTileDelegate canHoldCube, GameBoard<T>.IsEmptyTileDelegate isEmpty, GameBoard<T>.IsCubeCombinableDelegate isCubeCombinable )
    {
        // Counts and ratios go to the board by ref together with the number of present types;
        // combine chances are filled by a second call.
        this.gameBoard.GetCubeCountsAndRatios( getType, canHoldCube, isEmpty, isCubeCombinable, NumberOfCubeTypes(), ref this.counts, ref this.ratios );
        this.gameBoard.GetCubesCombineChances( getType, canHoldCube, isEmpty, isCubeCombinable, ref this.chances );
    }

    // adjust drop chance based in the information stored.
    public virtual void AdjustDropChance( int type, int movesAvailable, int movesUsed, int numRequired, int numCollected, DropAISettings aiSettings = null )
    {
        // should skip if adjust type is set to zero.
        if( this.originalDropChance[type] <= float.Epsilon )
        {
            // Types with no original chance are never adjusted and keep zero.
            return;
        }

        // using default global ai settings.
        if (aiSettings == null)
        {
            // Default has Logic None, so with no settings the type's chance is always reset to its
            // original.
            aiSettings  = DropAISettings.Default;
        }

        // process via criteria
        float adjustment;
        if( aiSettings.ShouldAdjustDropChance(this.ratios[type], this.optimalRatios[type], this.chances[type],movesAvailable,movesUsed,numRequired,numCollected,out adjustment) )
        {
            // The adjustment starts from the original value, so repeated calls do not compound.
            this.IncreaseDropChance( type, adjustment, true );
        }
        else
        {
            this.ResetDropChance( type );
        }
    }

    // return count.
    public int GetCount( int type )
    {
        return this.counts[type];
    }

    // return ratio
    public float GetRatio( int type )
    {
        return this.ratios[type];
    }

    // return chance.
    public float GetChances( int type ) 
    {
        return this.chances[type];
    }
    
    // string representation of what's been analyzed.
    public override string ToString()
    {
        if( this.counts == null )
        {
            return string.Empty;
        }

        StringBuilder sb = new StringBuilder();
        for( int i = 0; i < this.counts.Length; i++ )
        {
            // Types without an original chance are left out of the text.
            if( this.originalDropChance[i] <= float.Epsilon )
            {
                continue;
            }

            sb.Append( i.ToString() );
            sb.Append( " - count: " + this.counts[i] );
            sb.Append( "   ratio: " + this.ratios[i] );
            sb.Append( "   chance: " + this.chances[i] );
            sb.Append( "   drop: " + this.originalDropChance[i] );
            sb.Append( "/" + this.adjustedDropChance[i] );
            sb.Append( "\n" );
        }
        return sb.ToString();
    }

    // return the floating drop chance set.
    public float[] GetAdjustedDropChance()
    {
        return this.adjustedDropChance;
    }

    // return the drop chance for a given type in percentage.
    public float GetDropChancePercent( int type )
    {
        float total = this.adjustedDropChance.Sum();
        // Returns a fraction, not a percentage: adjusted chances 30, 20 and 40 give 20 / 90, about
        // 0.22, for the middle type.
        return this.adjustedDropChance[type] / total;
    }
    #region Modify Adjusted Drop Chance

    // reset the drop chance set.
    public void ResetDropChance( int type )
    {
        this.adjustedDropChance[type]   = this.originalDropChance[type];
    }

    // increase the drop chance scale via percentage.
    public void IncreaseDropChance( int type, float percentToIncrease, bool fromOriginalValue )
    {
        if( fromOriginalValue )
        {
            this.ResetDropChance( type );
        }

        // The step is a percentage of the sum of original chances: with originals summing to 100,
        // -10 percent turns 30 into 20, while -40 percent would reach -10 and is set to 1 instead.
        float sum   = this.originalDropChance.Sum();
        var value   = sum * ( percentToIncrease / 100.0f );
        this.adjustedDropChance[type] += (float)value;
        if( ( this.adjustedDropChance[type] <= 0 ) )
        {
            this.adjustedDropChance[type] = 1;
        }
    }

    // decrease the drop chance scale via percentage.
    public void DecreaseDropChance( int type, float percentToDecrease, bool fromOriginalValue )
    {
        if( fromOriginalValue )
        {
            this.ResetDropChance( type );
        }

        // Unlike IncreaseDropChance, the step here comes from the sum of adjusted chances, so
        // earlier changes to other types alter it.
        float sum   = this.adjustedDropChance.Sum();
        var value   = sum * ( percentToDecrease / 100.0f );
        this.adjustedDropChance[type] -= (float)value;
        if( ( this.adjustedDropChance[type] <= 0 ) )
        {
            this.adjustedDropChance[type] = 1;
        }
    }
    #endregion
}
