/*
 * Samples a cubic Bezier curve in x and y from startPt, pulled by startHandle and endHandle, to
 * endPt, and returns pointCount + 1 points. The z value is not part of the curve; it is spread
 * linearly from startPt.z to endPt.z.
 */
using System.Collections.Generic;
using UnityEngine;

public static class BezierSpline
{
  public static List<Vector3> MakeSimpleSpline(Vector3 startPt, Vector3 startHandle, Vector3 endPt, Vector3 endHandle, int pointCount)
     {  
       var step = 1.0f / pointCount;
       var x1 = startPt.x;
       var y1 = startPt.y;
       var x2 = startHandle.x;
       var y2 = startHandle.y;

       var x3 = endPt.x;
       var y3 = endPt.y;
       var x4 = endHandle.x;
       var y4 = endHandle.y;
    
      var splPoints = new List<Vector3>();
      var t = 0.0f;
       // The inclusive bound gives pointCount + 1 samples; pointCount 4 gives t = 0, 0.25, 0.5,
       // 0.75 and 1.
       for(int i = 0; i <= pointCount; i++)
          {
            var t1 = 1.0f - t;
            var tt1 = t1 * t1 * t1;
            var tt2 = 3 * t * t1 * t1;
            var tt3 = 3 * t * t * t1;
           var tt4 = t * t * t;

          // These are the Bernstein weights. endHandle (x4, y4) takes the 3t²(1−t) weight and
          // endPt (x3, y3) takes t³, so the numbering of the variables does not follow the weight
          // order.
          var x = tt1 * x1 + tt2 * x2 + tt3 * x4 + tt4 * x3;
          var y =  tt1 * y1 + tt2 * y2 + tt3 * y4 + tt4 * y3;
      
          splPoints.Add(new Vector3(x, y, (endPt.z - startPt.z) / pointCount * i + startPt.z));
          t += step;
          }
      
       return splPoints;
     }

}
