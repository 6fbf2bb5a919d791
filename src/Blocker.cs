/*
 * A cube that takes several hits before it stays destroyed. Level starts at MaxBlockerLevel in
 * both Start and Reset. Each Break starts the inherited combine, marks the blocker as breaking,
 * lowers Level by one and returns ScorePerHit. When the combine update later reports it destroyed,
 * updateCombined revives it while Level is above 0.
 */
using UnityEngine;

// class of a blocker with the same behavior as a normal cube with additional features.
public class Blocker : Cube
{
    // index of each layer available.
    public enum TileLayer
    {
        Top     = 0,    // top layer above normal cube layer.
        Cube    = 1,    // cube layer.
        Lower   = 2,    // layer below cube layer.
        Bottom  = 3     // bottom layer below every other layer.
    }

    // how many times a blocker can be broke before it's destroyed.
    public int MaxBlockerLevel;

    // flag, indicate whether a blocker can be broken by blast behavior.
    public bool BreakableByBlast;
    // flag, indicate whether a blocker can be broken by combine behavior.
    public bool BreakableByCombineRadius;

    // indication whether a blocker is stationed at a single position.
    public bool IsStationary;
    // indication whether a blocker is able to be combined with other blocker.
    public bool IsCombinable;

    // how much score will be gained by destroying a blocker piece.
    public int ScorePerHit;

    // type of tile layer
    public TileLayer Layer;

    // current level of a blocker (Level shouldn't be less than 0)
    public int Level { get; protected set; }

    // currently processing breaking.
    public bool IsBreaking { get; protected set; }

    // fetch score.
    public override int Score { get { return this.ScorePerHit; } }

    #region MonoBehavior Callback Function
    // Initialize
    protected override void Start()
    {
        base.Start();
        this.IsBreaking = false;
        this.Level      = this.MaxBlockerLevel;
    }
    #endregion

    // reset controller
    public override void Reset()
    {
        base.Reset();
        IsBreaking  = false;
        Level       = MaxBlockerLevel;
    }

    // break blocker.
    public virtual int Break(float delay = 0f)
    {
        Combine( delay );
        IsBreaking  = true;
        // Example: with MaxBlockerLevel 2, the first Break leaves Level 1 and the blocker is
        // revived; the second leaves 0 and it stays destroyed.
        Level--;
        return Score;
    }

    // control combination easing.
    protected override void updateCombined()
    {
        base.updateCombined();

        if( IsBreaking && IsDestroyed )
        {
            IsBreaking = false;

            // revive the blocker if still have level, otherwise nopes.
            if( Level > 0 )
            {
                // Clearing IsDestroyed after the combine has finished brings the blocker back for
                // its next hit; at Level 0 it remains destroyed.
                IsDestroyed = false;
            }

            // Rotation is reset whether or not the blocker survives, undoing any rotation left by
            // the combine.
            transform.rotation = Quaternion.identity;
        }
    }

    // string representation of a blocker
    public override string ToString()
    {
        // For Level 1 this gives "B:1".
        return "B:" + Level;
    }

}
