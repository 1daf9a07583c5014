// Stand-in for Unity's Quaternion: rotations in degrees, left-handed (X right, Y up, Z forward).
using System;

namespace UnityEngine
{
    public struct Quaternion : IEquatable<Quaternion>
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

        // Rotation of angle degrees about axis; a positive angle about up turns forward to right.
        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            double length = Math.Sqrt((double)axis.x * axis.x + (double)axis.y * axis.y + (double)axis.z * axis.z);
            if (length < 1e-10)
            {
                return identity;
            }
            double half = angle * (Math.PI / 360.0);
            double s = Math.Sin(half) / length;
            return new Quaternion((float)(axis.x * s), (float)(axis.y * s), (float)(axis.z * s), (float)Math.Cos(half));
        }

        // Rotates z degrees about forward, then x about right, then y about up.
        public static Quaternion Euler(float x, float y, float z)
        {
            return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
        }

        public static Quaternion Euler(Vector3 euler)
        {
            return Euler(euler.x, euler.y, euler.z);
        }

        // The angles that Euler turns back into this rotation, each in [0, 360).
        public Vector3 eulerAngles
        {
            get
            {
                // Rotation matrix entries of the unit quaternion (mRC = row R, column C).
                double n = Math.Sqrt((double)x * x + (double)y * y + (double)z * z + (double)w * w);
                if (n < 1e-10)
                {
                    return Vector3.zero;
                }
                double qx = x / n;
                double qy = y / n;
                double qz = z / n;
                double qw = w / n;
                double m00 = 1.0 - 2.0 * (qy * qy + qz * qz);
                double m02 = 2.0 * (qx * qz + qy * qw);
                double m10 = 2.0 * (qx * qy + qz * qw);
                double m11 = 1.0 - 2.0 * (qx * qx + qz * qz);
                double m12 = 2.0 * (qy * qz - qx * qw);
                double m20 = 2.0 * (qx * qz - qy * qw);
                double m22 = 1.0 - 2.0 * (qx * qx + qy * qy);

                // With R = Ry * Rx * Rz: m12 = -sin(x), m02 = sin(y)cos(x), m22 = cos(y)cos(x),
                // m10 = cos(x)sin(z), m11 = cos(x)cos(z).
                double cosX = Math.Sqrt(m02 * m02 + m22 * m22);
                double ex = Math.Atan2(-m12, cosX);
                double ey;
                double ez;
                if (cosX > 1e-5)
                {
                    ey = Math.Atan2(m02, m22);
                    ez = Math.Atan2(m10, m11);
                }
                else
                {
                    // Looking straight up or down: y and z turn about the same axis, so z is 0
                    // and y carries the whole turn (m00 = cos(y), m20 = -sin(y)).
                    ey = Math.Atan2(-m20, m00);
                    ez = 0.0;
                }
                return new Vector3(ToPositiveDegrees(ex), ToPositiveDegrees(ey), ToPositiveDegrees(ez));
            }
        }

        // Rotation whose forward axis points along forward and whose up axis is as close to
        // upwards as possible; identity for a zero forward.
        public static Quaternion LookRotation(Vector3 forward)
        {
            return LookRotation(forward, Vector3.up);
        }

        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            Vector3 f = forward.normalized;
            if (f == Vector3.zero)
            {
                return identity;
            }
            Vector3 right = Vector3.Cross(upwards, f);
            if (right.sqrMagnitude < 1e-12f)
            {
                // upwards is parallel to forward: take the shortest turn from Vector3.forward.
                return ShortestArcFromForward(f);
            }
            right.Normalize();
            Vector3 up = Vector3.Cross(f, right);
            return FromBasis(right, up, f);
        }

        // Turns from toward to by at most maxDegreesDelta degrees, without overshooting.
        public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
        {
            float angle = Angle(from, to);
            if (angle == 0f)
            {
                return to;
            }
            return SlerpUnclamped(from, to, Math.Min(1f, maxDegreesDelta / angle));
        }

        // Angle in degrees between the two rotations.
        public static float Angle(Quaternion a, Quaternion b)
        {
            float dot = Math.Min(Math.Abs(Dot(a, b)), 1f);
            if (dot > 1f - 1e-6f)
            {
                return 0f;
            }
            return (float)(Math.Acos(dot) * 2.0 * (180.0 / Math.PI));
        }

        public static float Dot(Quaternion a, Quaternion b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
        }

        public static Quaternion Inverse(Quaternion rotation)
        {
            float norm = Dot(rotation, rotation);
            if (norm < 1e-20f)
            {
                return rotation;
            }
            return new Quaternion(-rotation.x / norm, -rotation.y / norm, -rotation.z / norm, rotation.w / norm);
        }

        // lhs * rhs applies rhs first, then lhs.
        public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
        {
            return new Quaternion(
                lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
                lhs.w * rhs.y - lhs.x * rhs.z + lhs.y * rhs.w + lhs.z * rhs.x,
                lhs.w * rhs.z + lhs.x * rhs.y - lhs.y * rhs.x + lhs.z * rhs.w,
                lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
        }

        // Rotates point by rotation.
        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            // v' = v + w*t + q x t, with t = 2 (q x v) and q the vector part.
            Vector3 q = new Vector3(rotation.x, rotation.y, rotation.z);
            Vector3 t = Vector3.Cross(q, point) * 2f;
            return point + t * rotation.w + Vector3.Cross(q, t);
        }

        // Exact comparison, as Equals is used for hashing.
        public bool Equals(Quaternion other)
        {
            return x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z) && w.Equals(other.w);
        }

        public override bool Equals(object obj)
        {
            return obj is Quaternion other && Equals(other);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(x, y, z, w);
        }

        private static float ToPositiveDegrees(double radians)
        {
            double degrees = radians * (180.0 / Math.PI) % 360.0;
            if (degrees < 0.0)
            {
                degrees += 360.0;
            }
            // Rounding noise just below a full turn reads as 0 rather than 359.9999,
            // and -0 reads as 0.
            if (degrees > 360.0 - 1e-4 || degrees == 0.0)
            {
                degrees = 0.0;
            }
            return (float)degrees;
        }

        // Interpolates along the shorter arc; t is not clamped. The result is normalised.
        private static Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t)
        {
            double dot = Dot(a, b);
            double bx = b.x;
            double by = b.y;
            double bz = b.z;
            double bw = b.w;
            if (dot < 0.0)
            {
                dot = -dot;
                bx = -bx;
                by = -by;
                bz = -bz;
                bw = -bw;
            }
            double wa;
            double wb;
            if (dot > 0.9999)
            {
                // Nearly the same rotation: a straight blend is accurate enough.
                wa = 1.0 - t;
                wb = t;
            }
            else
            {
                double theta = Math.Acos(Math.Min(dot, 1.0));
                double sinTheta = Math.Sin(theta);
                wa = Math.Sin((1.0 - t) * theta) / sinTheta;
                wb = Math.Sin(t * theta) / sinTheta;
            }
            double rx = a.x * wa + bx * wb;
            double ry = a.y * wa + by * wb;
            double rz = a.z * wa + bz * wb;
            double rw = a.w * wa + bw * wb;
            double n = Math.Sqrt(rx * rx + ry * ry + rz * rz + rw * rw);
            if (n < 1e-10)
            {
                return identity;
            }
            return new Quaternion((float)(rx / n), (float)(ry / n), (float)(rz / n), (float)(rw / n));
        }

        // Rotation taking Vector3.forward onto the unit vector to by the smallest angle.
        private static Quaternion ShortestArcFromForward(Vector3 to)
        {
            if (to.z < -0.999999f)
            {
                return AngleAxis(180f, Vector3.up);
            }
            Vector3 axis = Vector3.Cross(Vector3.forward, to);
            float angle = (float)(Math.Acos(Math.Max(-1f, Math.Min(1f, to.z))) * (180.0 / Math.PI));
            return AngleAxis(angle, axis);
        }

        // Rotation whose columns map X, Y and Z to the orthonormal axes right, up and forward.
        private static Quaternion FromBasis(Vector3 right, Vector3 up, Vector3 forward)
        {
            double m00 = right.x, m01 = up.x, m02 = forward.x;
            double m10 = right.y, m11 = up.y, m12 = forward.y;
            double m20 = right.z, m21 = up.z, m22 = forward.z;
            double trace = m00 + m11 + m22;
            double qx, qy, qz, qw;
            if (trace > 0.0)
            {
                double s = Math.Sqrt(trace + 1.0) * 2.0;
                qw = 0.25 * s;
                qx = (m21 - m12) / s;
                qy = (m02 - m20) / s;
                qz = (m10 - m01) / s;
            }
            else if (m00 > m11 && m00 > m22)
            {
                double s = Math.Sqrt(1.0 + m00 - m11 - m22) * 2.0;
                qw = (m21 - m12) / s;
                qx = 0.25 * s;
                qy = (m01 + m10) / s;
                qz = (m02 + m20) / s;
            }
            else if (m11 > m22)
            {
                double s = Math.Sqrt(1.0 + m11 - m00 - m22) * 2.0;
                qw = (m02 - m20) / s;
                qx = (m01 + m10) / s;
                qy = 0.25 * s;
                qz = (m12 + m21) / s;
            }
            else
            {
                double s = Math.Sqrt(1.0 + m22 - m00 - m11) * 2.0;
                qw = (m10 - m01) / s;
                qx = (m02 + m20) / s;
                qy = (m12 + m21) / s;
                qz = 0.25 * s;
            }
            double n = Math.Sqrt(qx * qx + qy * qy + qz * qz + qw * qw);
            return new Quaternion((float)(qx / n), (float)(qy / n), (float)(qz / n), (float)(qw / n));
        }
    }
}
