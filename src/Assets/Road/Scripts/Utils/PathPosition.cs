/*
 * Holds a point on a path between two node indices. When both indices are equal the point sits on
 * that node, and StayingPos returns it; otherwise StayingPos is -1.
 */
using UnityEngine;

public struct PathPosition {
    public int previous;
    public int next;
    public Vector3 position;

    public bool Staying { get { return previous == next; } }
    public int StayingPos { get { return Staying ? previous : -1; } }

    public PathPosition(int previous, int next, Vector3 position) {
        this.previous = previous;
        this.next = next;
        this.position = position;
    }

    public override string ToString() {
        return string.Format("beg={0}, end={1}, pos={2}", previous, next, position);
    }
}
