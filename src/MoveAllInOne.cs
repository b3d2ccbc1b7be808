/*
 * Attaches a MoveCurvePosition to every listed target so they all follow one shared set of curves
 * and rotation, each after its own start delay. It destroys its own GameObject once every target
 * has been destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 모든 곡선 추가를 구현. 속도는 AnimateCurve에서 조정되지만 현재 서로다른 곡선타입을
/// 설정 할 수 없음.
/// </summary>
[AddComponentMenu("MyScripts/Tween/MoveAll")]
public class MoveAllInOne : MoveBase
{

    public List<MoveBase.MoveTarget> m_Targets;
    public MoveBase.MoveCurve m_MoveCurve;
    public MoveBase.RotationInfo m_Rotation;

    void Awake()
    {
        foreach (var n in m_Targets)
        {
            TargetList.Add(n.target);
        }
    }

    void Start()
    {
        MoveStart();
    }

    void Update()
    {
        // At most one destroyed target is removed per frame; the break ends enumeration right
        // after the list changes.
        foreach (var n in m_Targets)
        {
            if (n.target == null)
            {
                m_Targets.Remove(n);
                break;
            }
        }

        if (m_Targets.Count <= 0)
        {
            Destroy(gameObject);
        }

    }

    public void MoveStart()
    {

        foreach (var n in m_Targets)
        {
            // Each mover inherits this component's destroy settings, so finished targets clean
            // themselves up the same way.
            MoveCurvePosition script = n.target.AddComponent<MoveCurvePosition>();
            script.isDestroy = isDestroy;
            script.DestroyEventName = DestroyEventName;
            script.SetCurves(m_MoveCurve, m_Rotation, n.startDelay);
            script = null;
        }
    }

}
