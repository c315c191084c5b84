/*
 * Manages a throwing knife object. Load instantiates it and leaves it hidden. ThrowTo sends it in
 * a straight line to the target's chest and marks it thrown. When the mover finishes, the target
 * is killed through World if still alive, and the knife is hidden. Knife is not a component, so
 * its owner must call Update for the spin to run.
 */
using UnityEngine;

public class Knife
{
    private GameObject _knifeObject;
    private bool _throwed;
    private LinearMoverBehaviour _linearMover;
    private Unit _target;

    public void Load()
    {
        _knifeObject = Utils.LoadAndInstantiateFromAssetBundles("Assets/Weapons/Throwing_knife/Throwing_knife.fbx");

        Utils.UseLightProbes(_knifeObject);

        _knifeObject.AddComponent<KnifeHandler>();

		TexturesPreloader.Preload(_knifeObject);
        // Show followed by Hide leaves the object inactive with _throwed false.
        Show();
        Hide();
    }

    public void ThrowTo(Unit target)
    {
        // A null or neutralized target gets no throw; the knife is only hidden.
        if (null == target || target.IsNeutralized() || target.IsDuringNeutralization)
        {
            Hide();
            return;
        }

        _target = target;
        // The position is captured once, so the knife flies to where the chest was at throw time.
        Vector3 enemyGlobalPosition = _target.GetBody().ChestPosition;
        _linearMover = _knifeObject.AddComponent<LinearMoverBehaviour>();
        _linearMover.Speed = 20;
        _linearMover.Dest = enemyGlobalPosition;
        _linearMover.OnFinishMoving = OnKnifeMovingFinished;
        _knifeObject.transform.LookAt(enemyGlobalPosition);
        _throwed = true;
    }

    private void OnKnifeMovingFinished()
    {
        KillUnit();
        Hide();
    }

    private void KillUnit()
    {
        if (null == _target) return;
        // Checked again because the target may have been neutralized while the knife was in
        // flight.
        if (_target.IsNeutralized() || _target.IsDuringNeutralization) return;
        var hitParams = new HitParams();
        hitParams.Force = 15000;
        hitParams.Damage = 9999999f;
        hitParams.DamageSourcePoint = World.PlayerController.GetHeadTransform().position;
        // Places the damage source half a unit below the player's head.
        hitParams.DamageSourcePoint.y -= 0.5f;
        hitParams.HitZone = HitTargetHuman.HitZone.Regular;
        hitParams.HitType = HitParams.Type.Knifes;
        World.Instance.PlayerWasHitSomethingWithKnife(_target, hitParams);
    }

    public void Hide()
    {
        if (null != _linearMover)
        {
            // Object.Destroy takes effect at the end of the frame, so the reference can still be
            // used to clear the callback.
            Object.Destroy(_linearMover);
            _linearMover.OnFinishMoving = null;
        }
        _knifeObject.SetActiveRecursively(false);
        _throwed = false;
    }

    public void Show()
    {
        _knifeObject.SetActiveRecursively(true);
    }

    public void BindTo(Transform parent)
    {
        _knifeObject.transform.parent = parent;
        _knifeObject.transform.localPosition = Vector3.zero;
        _knifeObject.transform.localRotation = Quaternion.Euler(275, 300, 110);
    }

    public void Unbind()
    {
        _knifeObject.transform.parent = null;
    }

    public void Update()
    {
        if (!_knifeObject.active) return;
        if (_throwed)
        {
            // 3600 degrees per second is ten turns a second about the local x axis.
            _knifeObject.transform.Rotate(3600 * Time.deltaTime, 0, 0);
        }
    }
}
