/*
 * Base class and serializable data types shared by the tween components: a target with a start
 * delay, per-axis position curves, and rotation settings.
 */
using UnityEngine;
using System.Collections.Generic;

public class MoveBase : MonoBehaviour
{
    //할당하고 오브젝트 파괴
    public bool isDestroy;
    /// <summary>
    /// When isDestroy is set and this is empty, a finished mover destroys its object; otherwise
    /// this name is sent with SendMessage instead.
    /// </summary>
    public string DestroyEventName = string.Empty;

    /// <summary>
    /// Subclasses fill this in Awake with each target's GameObject.
    /// </summary>
    List<GameObject> m_ListTarget = new List<GameObject>();
    public List<GameObject> TargetList
    {
        get
        {
            return m_ListTarget;
        }
        set
        {
            m_ListTarget = value;
        }
    }

    //대상저장
    [System.Serializable]
    public class MoveTarget
    {
        public GameObject target;
        public float startDelay;

        public MoveTarget()
        {

        }
    }

    [System.Serializable]
    public class MoveCurveTarget : MoveTarget
    {
        public MoveCurve Curve;
        public RotationInfo Rotation;

        public MoveCurveTarget()
        {

        }
    }

    [System.Serializable]
    public class MoveCurve
    {
        public AnimationCurve curveX;
        public AnimationCurve curveY;
        public AnimationCurve curveZ;

        public MoveCurve()
        {

        }
    }

    [System.Serializable]
    public class RotationInfo
    {
        public bool isRotation;
        public RotationAxis Axis;
        public float Value;
        public float Speed;
    }

    /// <summary>
    /// Picks the axis MoveCurvePosition rotates about: X maps to right, Y to up, Z to forward.
    /// </summary>
    public enum RotationAxis { X, Y, Z }
}
