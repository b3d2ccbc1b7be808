/*
 * Gives each target its own curves and rotation from its MoveCurveTarget entry and attaches a
 * MoveCurvePosition with that target's delay. It destroys its own GameObject after all targets are
 * destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Editor 상에서 곡선을 미리 만들고 이동
/// </summary>
[AddComponentMenu("MyScripts/Tween/MoveObjects")]
public class MoveObjects : MoveBase
{

    public List<MoveBase.MoveCurveTarget> m_Targets;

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
        // At most one destroyed target is removed per frame; break stops enumeration right after
        // the list is modified.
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

    //곡선을 가지고 있는 커브오브젝트를 추가하여 이동하는 버전
    public void MoveStart()
    {
        foreach (var n in m_Targets)
        {
            MoveCurvePosition script = n.target.AddComponent<MoveCurvePosition>();
            script.isDestroy = isDestroy;
            script.DestroyEventName = DestroyEventName;
            // Unlike the shared-curve movers, each entry's own Curve and Rotation are passed.
            script.SetCurves(n.Curve, n.Rotation, n.startDelay);
            script = null;
        }
    }


}
