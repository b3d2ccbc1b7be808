using UnityEngine;

public class InAppRewardSelect : MonoBehaviour
{
    public InAppRewards RewardsObject = null;
    public int _Index = -1;
    public UIButton button;

    bool isProccess = false;
    public bool isProccessing { get { return isProccess; } set { isProccess = value; if (button != null) button.isEnabled = !isProccess; } }

    public void OnClick() {
        if (isProccess) return;

        if (RewardsObject != null) {
            isProccessing = true;
            RewardsObject.SeletItem (_Index);
        }
    }
}
