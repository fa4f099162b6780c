/*
 * Particle action data for a line effect. It holds a color id and eight end points: EndLeft,
 * EndRight, EndTop, EndBottom, EndLt, EndRt, EndLb and EndRb, each read and written through a
 * property.
 */
using UnityEngine;
using ArabicSupport;

public class EcActionParticleLine : EcActionParticleBase
{
    /// <summary>
    /// All eight points start at Vector3.zero. The explicit initializer on _endRB gives the same
    /// value the others get by default.
    /// </summary>
    Vector3 _endLeft;
    Vector3 _endRight;

    Vector3 _endTop;
    Vector3 _endBottom;

    Vector3 _endLT;
    Vector3 _endRT;

    Vector3 _endLB;
    Vector3 _endRB = Vector3.zero;

    /// <summary>
    /// A plain int stored as given, with no range check.
    /// </summary>
    int _color;

    public int ColorId
    {
        get { return _color; }
        set { _color = value; }
    }


    public Vector3 EndLeft
    {
        get { return _endLeft;}
        set { _endLeft = value;}
    }

    public Vector3 EndRight
    {
        get { return _endRight;}
        set { _endRight = value;}
    }

    public Vector3 EndTop
    {
        get { return _endTop;}
        set { _endTop = value;}
    }
    public Vector3 EndLt
    {
        get { return _endLT;}
        set { _endLT = value;}
    }

    public Vector3 EndBottom
    {
        get { return _endBottom;}
        set { _endBottom = value;}
    }

    public Vector3 EndRt
    {
        get { return _endRT;}
        set { _endRT = value;}
    }

    public Vector3 EndLb
    {
        get { return _endLB;}
        set { _endLB = value;}
    }

    public Vector3 EndRb
    {
        get { return _endRB;}
        set { _endRB = value;}
    }
}
