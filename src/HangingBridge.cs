/*
 * Drives a physics plank bridge. Start collects the boards (optionally every child), sorts them by
 * x, and records each board's rest position and rotation plus the rest poses of the two end
 * pieces. FixedUpdate pushes each board's rigidbody toward its rest height, weighted along the
 * span by a curve, and pulls it toward its neighbours' heights. Update pins boards to their rest
 * x, tilts each one along the line through its neighbours, and swings the end pieces by the
 * smoothed sag of the first and last boards.
 */
using System;
using Boo.Lang.Runtime;

[System.Serializable]
public class HangingBridge : UnityEngine.MonoBehaviour
{
    public UnityEngine.Transform[] boards;

    public bool useChildren;

    public UnityEngine.Vector3[] defaultBoardsPosition;

    public UnityEngine.Quaternion[] boardsDefaultRotation;

    public float maxXPosition;

    public float minXPosition;

    public float bridgeLength;

    [UnityEngine.SpaceAttribute(30f)]
    [UnityEngine.HeaderAttribute("---------------------Bridge Force---------------")]
    public float bridgeForce;

    public float bridgeTransferForce;

    public UnityEngine.AnimationCurve bridgePreserveShapeCurve;

    public float bridgePreserveShapeExponent;

    public float offsetY;

    [UnityEngine.SpaceAttribute(30f)]
    [UnityEngine.HeaderAttribute("---------------------Swing end of bridge---------------")]
    public float endSwingMultiplier = 1f;

    public float swingTime = 0.1f;

    public FloatSmoothDamp bridgeStartSwing;

    public FloatSmoothDamp bridgeEndSwing;

    public UnityEngine.Transform bridgeStart;

    public UnityEngine.Transform bridgeEnd;

    public UnityEngine.Vector3 bridgeStartDefaultPosition;

    public UnityEngine.Vector3 bridgeEndDefaultPosition;

    public UnityEngine.Quaternion bridgeStartDefaultRotation;

    public UnityEngine.Quaternion bridgeEndDefaultRotation;

    [UnityEngine.SpaceAttribute(30f)]
    [UnityEngine.HeaderAttribute("---------------------Disable and enable functions--------------")]
    public bool boardAngle;

    public bool vForce;

    public bool endsSwing;

    [UnityEngine.HeaderAttribute("---------------Break--------------------")]
    public VColorGroupAlpha boardAlpha;

    public BreakBoard[] breakBoards;

    public virtual void Start()
    {
        // Searches from the parent, so the bridge needs one. The group found here is handed to
        // every break board in Update.
        this.boardAlpha = this.transform.parent.GetComponentInChildren<VColorGroupAlpha>();
        int i;
        if (this.useChildren)
        {
            this.boards = new UnityEngine.Transform[this.transform.childCount];
            i = 0;
            for (; i < this.transform.childCount; i++)
                this.boards[i] = this.transform.GetChild(i);
        }
        // The sort runs before rest poses are recorded, so each saved position and rotation shares
        // its index with the sorted board.
        this.SortByXPosition(this.boards);
        this.defaultBoardsPosition = new UnityEngine.Vector3[this.boards.Length];
        this.boardsDefaultRotation = new UnityEngine.Quaternion[this.boards.Length];
        // These read the x of the last and first boards in sorted order. FixedUpdate divides by
        // their difference to place each board along the span.
        this.maxXPosition = this.boards[this.boards.Length - 1].position.x;
        this.minXPosition = this.boards[0].position.x;
        this.bridgeLength = this.maxXPosition - this.minXPosition;
        i = 0;
        for (; i < this.boards.Length; i++)
        {
            this.defaultBoardsPosition[i] = this.boards[i].position;
            this.boardsDefaultRotation[i] = this.boards[i].rotation;
        }
        this.bridgeStartDefaultPosition = this.bridgeStart.position;
        this.bridgeEndDefaultPosition = this.bridgeEnd.position;
        this.bridgeStartDefaultRotation = this.bridgeStart.rotation;
        this.bridgeEndDefaultRotation = this.bridgeEnd.rotation;
        this.bridgeStartSwing = new FloatSmoothDamp();
        this.bridgeEndSwing = new FloatSmoothDamp();
    }

    public virtual void FixedUpdate()
    {
        if (this.vForce)
        {
            for (int i = 0; i < this.boards.Length; i++)
            {
                // t is 0 at boards[0] and 1 at the last board, clamped by Lerp. For example, with
                // first x 10 and last x 0, a board at x 5 gets (5-10)/(0-10) = 0.5.
                float t = UnityEngine.Mathf.Lerp(0, 1, (this.boards[i].position.x - this.minXPosition) / this.bridgeLength);
                float power = this.bridgePreserveShapeCurve.Evaluate(t) * this.bridgeForce;
                PhysicsUtility.ApplyForceForPosition(this.boards[i].GetComponent<UnityEngine.Rigidbody>(), this.defaultBoardsPosition[i] + (UnityEngine.Vector3.up * this.offsetY), power, this.bridgePreserveShapeExponent);
                // The neighbour pull grows with the height gap: a neighbour 0.2 higher with
                // bridgeTransferForce 10 adds an upward force of 2. End boards get only one of the
                // two terms.
                if (i < (this.boards.Length - 1))
                    this.boards[i].GetComponent<UnityEngine.Rigidbody>().AddForce(((UnityEngine.Vector3.up * (this.boards[i + 1].position.y - this.boards[i].position.y)) * this.bridgeTransferForce));
                if (i > 0)
                    this.boards[i].GetComponent<UnityEngine.Rigidbody>().AddForce(((UnityEngine.Vector3.up * (this.boards[i - 1].position.y - this.boards[i].position.y)) * this.bridgeTransferForce));
            }
        }
    }

    /// <summary>
    /// Rewrites only x from the rest position and keeps the current y and z, so boards can rise and
    /// fall but cannot slide along the bridge.
    /// </summary>
    public virtual void MaintainXPos()
    {
        for (int i = 0; i < this.boards.Length; i++)
        {
            float x = this.defaultBoardsPosition[i].x;
            UnityEngine.Vector3 position = this.boards[i].position;
            position.x = x;
            this.boards[i].position = position;
        }
    }

    public virtual void Update()
    {
        int i;
        for (i = 0; i < this.breakBoards.Length; i++)
            this.breakBoards[i].Update(this.boardAlpha);
        this.MaintainXPos();
        if (this.boardAngle)
        {
            for (i = 0; i < this.boards.Length; i++)
            {
                float previousAngle;
                previousAngle = default(float);
                float nextAngle;
                nextAngle = default(float);
                // Both angles are segment slopes in degrees and are 0 on a level bridge. An end
                // board lacks one neighbour, so its 0 default halves the tilt: previousAngle 10
                // turns the last board 5 degrees.
                if (i > 0)
                    previousAngle = UnityEngine.Mathf.Atan2(this.boards[i - 1].position.y - this.boards[i].position.y, this.boards[i - 1].position.x - this.boards[i].position.x) * UnityEngine.Mathf.Rad2Deg;
                if (i < (this.boards.Length - 1))
                    nextAngle = UnityEngine.Mathf.Atan2(this.boards[i].position.y - this.boards[i + 1].position.y, this.boards[i].position.x - this.boards[i + 1].position.x) * UnityEngine.Mathf.Rad2Deg;
                float averageAngle = (nextAngle + previousAngle) * 0.5f;
                // Resetting to the rest rotation first makes the tilt absolute each frame instead
                // of adding to the previous frame's turn.
                this.boards[i].rotation = this.boardsDefaultRotation[i];
                this.boards[i].RotateAround(this.boards[i].position, UnityEngine.Vector3.forward, averageAngle);
            }
        }
        if (this.endsSwing)
        {
            this.bridgeStartSwing.time = this.swingTime;
            this.bridgeEndSwing.time = this.swingTime;
            // Each target is the end board's offset from its rest height times endSwingMultiplier.
            // A first board 0.3 below rest with multiplier 1 targets -0.3.
            this.bridgeStartSwing.target = (this.boards[0].position.y - this.defaultBoardsPosition[0].y) * this.endSwingMultiplier;
            this.bridgeEndSwing.target = (this.boards[this.boards.Length - 1].position.y - this.defaultBoardsPosition[this.boards.Length - 1].y) * this.endSwingMultiplier;
            this.bridgeStartSwing.SmoothDamp();
            this.bridgeEndSwing.SmoothDamp();
            // End pieces return to their rest pose before rotating, so the swing never
            // accumulates. They turn about opposite axes, so equal sag turns them in mirrored
            // directions.
            this.bridgeStart.position = this.bridgeStartDefaultPosition;
            this.bridgeEnd.position = this.bridgeEndDefaultPosition;
            this.bridgeStart.rotation = this.bridgeStartDefaultRotation;
            this.bridgeEnd.rotation = this.bridgeEndDefaultRotation;
            this.bridgeStart.RotateAround(this.bridgeStart.position, -UnityEngine.Vector3.forward, this.bridgeStartSwing.current);
            this.bridgeEnd.RotateAround(this.bridgeEnd.position, UnityEngine.Vector3.forward, this.bridgeEndSwing.current);
        }
    }

    /// <summary>
    /// Recursive bubble sort that swaps neighbours whose right-hand x is larger, giving descending
    /// x. It recurses until a pass makes no swap, and equal x values keep their order.
    /// </summary>
    public virtual void SortByXPosition(UnityEngine.Transform[] transformArray)
    {
        bool swapped = false;
        for (int i = 0; i < (transformArray.Length - 1); i++)
        {
            UnityEngine.Transform temp;
            if (!(transformArray[i + 1].position.x <= transformArray[i].position.x))
            {
                temp = transformArray[i];
                transformArray[i] = transformArray[i + 1];
                transformArray[i + 1] = temp;
                swapped = true;
            }
        }
        if (swapped)
            this.SortByXPosition(transformArray);
    }

    public virtual void Main()
    {
    }

}
