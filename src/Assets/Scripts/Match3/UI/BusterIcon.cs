/*
 * Holds the views and state for one buster slot: lock and unlock backgrounds, icon, count label,
 * marks and active flag, with no behaviour.
 */
using UnityEngine;

namespace Assets.Scripts.Match3.UI
{
    public class BusterIcon : MonoBehaviour
    {
        public int Id;
        public GameObject BonusBgLock;
        public GameObject BonusBgUnLock;
        public UISprite BonusIcon;
        public UILabel CountBusters;
        public GameObject ActivateMark;
        public GameObject AddMark;
        public bool IsActivate;
        public Busters BusterName;
    }
}
