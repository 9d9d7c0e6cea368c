/*
 * Per-cell action that bounces a matrix cell's star. Attach stores the cell. Invoke acts only on a
 * MatrixCell given a dictionary whose solution entry is a MatchSolution with param ricochet equal
 * to 1, and only while the star sprite is visible. In that case it spins the star's parent, spawns
 * the burst particle and plays the star animation at the stored index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BounceCellAction : IActionElement, ISpriteManaged {
    private IDisplayElement mTarget;
    private GameObject mBurst;
    private int mStarAnimationIndex;

    private IDisplayElement Target {
        get{ return mTarget; }
        set { mTarget = value; }
    }

    private GameObject Burst {
        get { return mBurst; }
        set { mBurst = value; }
    }

    private int StarAnimationIndex {
        get { return mStarAnimationIndex; }
        set { mStarAnimationIndex = value; }
    }

    public GameObject OwningGameObject {
        get { return null; }
    }

    public BounceCellAction(GameObject burst, int starAnimationIndex) {
        Target = null;
        Burst = burst;
        StarAnimationIndex = starAnimationIndex;
    }

    public IEnumerator SetSpriteManager(Dictionary<string, SpriteManager> managers) {
        yield return new WaitForEndOfFrame();
    }

    public void Attach(IDisplayElement ide) {
        Target = ide;
    }

    public void Invoke() {
        // With null args the check in Invoke(object) fails, so this overload does nothing.
        Invoke(null);
    }

    public void Invoke(object args) {
        MatrixCell cell = Target as MatrixCell;
        // Any other target type, null args or non-dictionary args do nothing. A dictionary must
        // contain a solution key, because the indexer below is used without a check.
        if (cell != null && args != null && args is Dictionary<string, object>) {
            Dictionary<string, object> dic = args as Dictionary<string, object>;
            MatchSolution solution = dic["solution"] as MatchSolution;
            if (solution != null && solution.Param != null &&
                solution.Param.ContainsKey("ricochet") && solution.Param["ricochet"] == "1" && cell.StarSprite.Visible) {
                //do bounce for the tagged element
                Hashtable tweenArgs = new Hashtable();
                // RotateAdd turns the star's parent 360 degrees about x over 0.33 seconds with
                // easeInCirc, so it ends at its starting rotation.
                tweenArgs.Add("x", 360f);
                tweenArgs.Add("time", 0.33f);
                tweenArgs.Add("easetype", iTween.EaseType.easeInCirc);
                iTween.RotateAdd(cell.StarSprite.Transform.parent.gameObject, tweenArgs);

                cell.SpawnParticle(Burst);
                cell.StarSprite.PlayAnim(StarAnimationIndex);
            }
        }
    }

    public void Remove(IDisplayElement ide) {

    }
}
