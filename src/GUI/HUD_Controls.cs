using UnityEngine;

/// <summary>The mission HUD. Its revive prompt is the child "Regular" or, in a special event, "SpecialEvent".</summary>
public class HUD_Controls : MonoBehaviour
{
    public class ReviveControl
    {
        private readonly HUD_Controls _hud;

        internal ReviveControl(HUD_Controls hud)
        {
            _hud = hud;
        }

        /// <summary>The revive prompt is up.</summary>
        public bool IsActive
        {
            get { return IsShown("Regular") || IsShown("SpecialEvent"); }
        }

        /// <summary>The player gives up reviving: the prompt goes, the gameplay ends and the menus load.</summary>
        public void DieImpl()
        {
            Hide("Regular");
            Hide("SpecialEvent");
            if (Singleton.Stats.IsInMission)
            {
                Singleton.OnGameplayEnd();
            }
            Loading.Load("GUI");
        }

        private bool IsShown(string name)
        {
            Transform prompt = Utils.FindTransform(_hud.transform, name);
            return prompt != null && prompt.gameObject.active;
        }

        private void Hide(string name)
        {
            Transform prompt = Utils.FindTransform(_hud.transform, name);
            if (prompt != null)
            {
                prompt.gameObject.SetActiveRecursively(false);
            }
        }
    }

    private ReviveControl _revive;

    public ReviveControl Revive
    {
        get
        {
            if (_revive == null)
            {
                _revive = new ReviveControl(this);
            }
            return _revive;
        }
    }
}
