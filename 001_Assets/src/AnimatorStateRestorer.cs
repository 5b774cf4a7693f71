/*
 * Remembers which Animator state one layer is in and replays it when the component is enabled
 * again. SaveAnimatorState records the state's full path hash and normalized time, and OnEnable
 * plays that state from that time once something has been saved.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class AnimatorStateRestorer : MonoBehaviour
{
    public int LayerIndex;

    private Animator _anim;
    private int      _stateFullPathHash;
    private float    _normalizedTime;

    private void Awake()
    {
        this._anim          = GetComponent<Animator>();
        // -1 means nothing has been saved yet, and OnEnable replays only when the time is zero or
        // more.
        this._normalizedTime = -1;
    }

    private void OnEnable()
    {
        if (this._normalizedTime >= 0)
        {
            this._anim.Play(this._stateFullPathHash, this.LayerIndex, this._normalizedTime);
            // Steps the animator forward by a tiny amount so the replayed state is evaluated right
            // away.
            this._anim.Update(0.001f);
        }
    }

    public void SaveAnimatorState()
    {
        if (!this.enabled)
            return;

        var inTransition = this._anim.IsInTransition(this.LayerIndex);
        var stateInfo    = inTransition ? this._anim.GetNextAnimatorStateInfo(this.LayerIndex) : this._anim.GetCurrentAnimatorStateInfo(this.LayerIndex);

        // During a transition the next state can report hash 0; in that case the current state is
        // used instead.
        if (inTransition && stateInfo.fullPathHash == 0)
        {
            stateInfo = this._anim.GetCurrentAnimatorStateInfo(this.LayerIndex);
        }

        if (stateInfo.fullPathHash != 0)
        {
            this._stateFullPathHash = stateInfo.fullPathHash;
            this._normalizedTime    = stateInfo.normalizedTime;
        }
    }

    public bool IsSavedStateNamed(string name)
    {
        return Animator.StringToHash(name) == this._stateFullPathHash;
    }
}
