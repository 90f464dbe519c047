using UnityEngine;

namespace MelsaZa {
    public static class MG_Tool_Functions
    {
        // you can use this if the possition diferent many on IsSame
        public static bool IsSame(float val1, float val2, float range = 5) {
            return MathHelper.IsSame(val1, val2, range);
        }

        public static bool MeshCast(GameObject tObj, Vector3 tMousePos) {
#if UNITY_IPHONE || UNITY_ANDROID
            return MeshCast(tObj.collider, new Vector3(tMousePos.x, tMousePos.y, -10000), new Vector3(0, 0, 1));
#endif
#if UNITY_EDITOR || UNITY_STANDALONE
            return MeshCast(tObj.collider, Camera.main.ScreenToWorldPoint(tMousePos), new Vector3(0, 0, 1));
#endif
        }

        public static bool MeshCast(GameObject tObj, Vector3 tFrom, Vector3 tTo) {
            return MeshCast(tObj.collider, tFrom, tTo);
        }

        public static bool MeshCast(Collider tObj, Vector3 tMousePos) {
#if UNITY_IPHONE || UNITY_ANDROID
            return MeshCast(tObj, new Vector3(tMousePos.x, tMousePos.y, -10000), new Vector3(0, 0, 1));
#endif
#if UNITY_EDITOR || UNITY_STANDALONE
            return MeshCast(tObj, Camera.main.ScreenToWorldPoint(tMousePos), new Vector3(0, 0, 1));
#endif
        }

        public static bool MeshCast(Collider tObj, Vector3 tOrigin, Vector3 tTo) {
            if (tObj != null)
            {
                RaycastHit tHit;
                Ray tRay = new Ray(tOrigin, tTo);
                if (tObj.Raycast(tRay, out tHit, 12000))
                    return true;
            }
            return false;
        }

        public static Vector3 FindeDotBetweenByX(Vector3 tFirstDot, Vector3 tSecondDot, float tX) {
            return new Vector3(tX, (((tX - tFirstDot.x) / (tSecondDot.x - tFirstDot.x)) * (tSecondDot.y - tFirstDot.y) + tFirstDot.y), tFirstDot.z);
        }

        public static Vector3 FindeDotBetweenByY(Vector3 tFirstDot, Vector3 tSecondDot, float tY) {
            return new Vector3((((tY - tFirstDot.y) / (tSecondDot.y - tFirstDot.y)) * (tSecondDot.x - tFirstDot.x) + tFirstDot.x), tY, tFirstDot.z);
        }

        // you can use this if the possition diferent many on IsSame
        public static bool IsNear(Vector2 val1, Vector2 val2, float range = 5) {
            return (IsSame(val1.x, val2.x, range) && IsSame(val1.y, val2.y, range));
        }

        public static Vector3 RotateDotByY(Vector3 tDot, Vector3 tCenter, float tAngle) {
            Vector3 tRotDot = Vector3.zero;
            tRotDot.x = tCenter.x + (tDot.x - tCenter.x) * Mathf.Cos(tAngle) - (tDot.z - tCenter.z) * Mathf.Sin(tAngle);
            tRotDot.z = tCenter.z + (tDot.x - tCenter.x) * Mathf.Sin(tAngle) + (tDot.z - tCenter.z) * Mathf.Cos(tAngle);
            tRotDot.y = tDot.y;

            return tRotDot;
        }

        public static Vector3 RotateDotByX(Vector3 tDot, Vector3 tCenter, float tAngle) {
            Vector3 tRotDot = Vector3.zero;
            tRotDot.y = tCenter.y + (tDot.y - tCenter.y) * Mathf.Cos(tAngle) - (tDot.z - tCenter.z) * Mathf.Sin(tAngle);
            tRotDot.z = tCenter.z + (tDot.y - tCenter.y) * Mathf.Sin(tAngle) + (tDot.z - tCenter.z) * Mathf.Cos(tAngle);
            tRotDot.x = tDot.x;

            return tRotDot;
        }

        public static Vector3 RotateDotByZ(Vector3 tDot, Vector3 tCenter, float tAngle) {

            Vector3 tRotDot = Vector3.zero;
            tRotDot.x = tCenter.x + (tDot.x - tCenter.x) * Mathf.Cos(tAngle) - (tDot.y - tCenter.y) * Mathf.Sin(tAngle);
            tRotDot.y = tCenter.y + (tDot.x - tCenter.x) * Mathf.Sin(tAngle) + (tDot.y - tCenter.y) * Mathf.Cos(tAngle);
            tRotDot.z = tDot.z;

            return tRotDot;
        }

        public static Vector3 RotateVector3ByZ(Vector3 tVec, float tAngle) {
            Vector3 tRotDot = Vector3.zero;
            tRotDot.x = tVec.x * Mathf.Cos(tAngle) - tVec.y * Mathf.Sin(tAngle);
            tRotDot.y = tVec.x * Mathf.Sin(tAngle) + tVec.y * Mathf.Cos(tAngle);
            tRotDot.z = tVec.z;

            return tRotDot;
        }

        public static Vector3 RotateVector3ByY(Vector3 tVec, float tAngle) {
            Vector3 tRotDot = Vector3.zero;
            tRotDot.x = tVec.x * Mathf.Cos(tAngle) - tVec.z * Mathf.Sin(tAngle);
            tRotDot.z = tVec.x * Mathf.Sin(tAngle) + tVec.z * Mathf.Cos(tAngle);
            tRotDot.y = tVec.y;

            return tRotDot;
        }

        public static Vector3 RotateVector3ByX(Vector3 tVec, float tAngle) {
            Vector3 tRotDot = Vector3.zero;
            tRotDot.y = tVec.y * Mathf.Cos(tAngle) - tVec.z * Mathf.Sin(tAngle);
            tRotDot.z = tVec.y * Mathf.Sin(tAngle) + tVec.z * Mathf.Cos(tAngle);
            tRotDot.x = tVec.x;

            return tRotDot;
        }

        //From - the point from whitch start
        //to - the point to whitch go
        //distance - the distanse from from
        public static Vector2 CalculateContainedPoint(Vector2 from, Vector2 to, float distance) {
            Vector2 point;
            point = new Vector2();

            float angle = 0.0f;

            if (from.x < to.x) {
                distance = Vector2.Distance(from, to) - distance;

                angle = Mathf.Atan((from.y - to.y)/(from.x - to.x));

                point.x = distance * Mathf.Cos(angle) + from.x;
                point.y = distance * Mathf.Sin(angle) + from.y;
            } else if (from.x > to.x) {
                angle = Mathf.Atan((from.y - to.y) / (from.x - to.x));

                point.x = distance * Mathf.Cos(angle) + to.x;
                point.y = distance * Mathf.Sin(angle) + to.y;
            } else if (from.y < to.y) {
                distance = Vector2.Distance(from, to) - distance;

                angle = Mathf.Atan((from.x - to.x) /(from.y - to.y));

                point.y = distance * Mathf.Cos(angle) + from.y;
                point.x = distance * Mathf.Sin(angle) + from.x;
            } else if (from.y > to.y) {
                angle = Mathf.Atan((from.x - to.x) / (from.y - to.y));


                point.y = distance * Mathf.Cos(angle) + to.y;
                point.x = distance * Mathf.Sin(angle) + to.x;
            } else {
                point = from;
            }

            return point;
        }

        public static Vector2 ContainedPoint2DByDistance(Vector2 tFrom, Vector2 tTo, float tDistance) {
            Vector2 tVectorDirection = tFrom.x < tTo.x ? tFrom : tTo;
            Vector2 tVectorLookAt = tFrom.x < tTo.x ? tTo : tFrom;

            Vector2 tNewVec = ((tVectorLookAt - tVectorDirection).normalized * tDistance) + tVectorDirection;
            return tNewVec;
        }

        public static Vector2 ContainedPoint2DByPercentage(Vector2 tFrom, Vector2 tTo, float tPercentage) {
            float tOneProcentOfFullRoute = Vector2.Distance(tFrom, tTo) / 100;
            float tPointInPixels = tOneProcentOfFullRoute * (tPercentage * 100);

            return ContainedPoint2DByDistance(tFrom, tTo, tPointInPixels);
        }
    }
}
