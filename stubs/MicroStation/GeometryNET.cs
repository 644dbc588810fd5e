// Stand-in for MicroStation's API (Bentley.GeometryNET), written from CONNECTRebar's calls; not MicroStation's code.
namespace Bentley.GeometryNET
{
    public struct DPoint3d
    {
        public double X;
        public double Y;
        public double Z;

        public DPoint3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }

    public struct DSegment3d
    {
        public DPoint3d StartPoint;
        public DPoint3d EndPoint;

        public DSegment3d(DPoint3d startPoint, DPoint3d endPoint)
        {
            StartPoint = startPoint;
            EndPoint = endPoint;
        }
    }

    // Named only by the add-in's aliases.
    public struct Point3d { }

    public struct Point2d { }
}
