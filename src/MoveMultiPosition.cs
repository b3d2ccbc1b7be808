/*
 * Places each target at a start position chosen through an index array from MyUtils.RandomNumbers.
 * It then attaches a MoveCurvePosition with the shared curves and rotation. It logs the chosen
 * indices and destroys itself once all targets are gone.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("MyScripts/Tween/MoveMultiPosition")]
public class MoveMultiPosition : MoveBase
{
    public List<MoveBase.MoveTarget> m_Targets;
    //랜덤한 곳으로부터 시작할 경우
    public List<Vector3> m_StartPositions;

    public MoveBase.MoveCurve m_MoveCurve;
    public MoveBase.RotationInfo m_Rotation;


    int[] m_RandomIndex;

    void Awake()
    {
        foreach (var n in m_Targets)
        {
            TargetList.Add(n.target);
        }

        //ctive 개수만큼 랜덤 인덱스 생성.
        m_RandomIndex = MyUtils.RandomNumbers(0, m_StartPositions.Count, m_Targets.Count);

        string msg = string.Empty;

        // Builds a log with one index per line.
        for(int i=0;i<m_RandomIndex.Length;i++)
        {
            msg += m_RandomIndex[i].ToString();
            msg += "\n";
        }

        Debug.Log(msg);
    }

    // Use this for initialization
    void Start()
    {
        MoveStart();
    }

    // Update is called once per frame
    void Update()
    {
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
            // The list position matches the index array built in Awake, so the list must not
            // change between Awake and Start.
            int tmpIndex = m_Targets.IndexOf(n);

           // This must happen before the mover's Start, because MoveCurvePosition records
           // localPosition as its origin there, making the curves offsets from this chosen start.
           n.target.transform.localPosition = m_StartPositions[m_RandomIndex[tmpIndex]];

            MoveCurvePosition script = n.target.AddComponent<MoveCurvePosition>();
            script.isDestroy = isDestroy;
            script.DestroyEventName = DestroyEventName;
            script.SetCurves(m_MoveCurve, m_Rotation, n.startDelay);
            script = null;
        }
    }
}
