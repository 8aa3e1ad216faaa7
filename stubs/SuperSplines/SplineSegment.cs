// Stand-in for the SuperSplines asset's SplineSegment (not the asset's code): two adjacent nodes and the
// curve length between them.
public class SplineSegment
{
    public SplineSegment(SplineNode startNode, SplineNode endNode, float length)
    {
        StartNode = startNode;
        EndNode = endNode;
        Length = length;
    }

    public SplineNode StartNode { get; private set; }

    public SplineNode EndNode { get; private set; }

    public float Length { get; private set; }
}
