// Stand-in for the Unity engine type UnityEngine.Matrix4x4: a 4x4 float matrix with Unity's
// public fields mRC (row R, column C), column vectors convention (M * point), TRS/SetTRS,
// MultiplyPoint (with projective divide), MultiplyPoint3x4, MultiplyVector and a general
// inverse (zero matrix when singular, as in Unity). It does not provide identity, transpose,
// Matrix4x4 * Vector4, == / != (Equals compares exactly), projection builders
// (Perspective, Ortho, LookAt), decomposition or determinant/rotation/lossyScale properties.
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// A 4x4 float matrix stored in sixteen fields, where the two indexers map (row, column) to the
    /// column-major index row + column * 4. TRS, the product, the inverse, Equals and GetHashCode
    /// all read or write the fields through those indexers. TRS takes its rotation block from
    /// Quaternion.Matrix3, scales each column by the matching scale component and leaves the bottom
    /// row as (0, 0, 0, 1).
    /// </summary>
    [Serializable]
    public struct Matrix4x4 : IEquatable<Matrix4x4>
    {
        public float m00, m01, m02, m03;
        public float m10, m11, m12, m13;
        public float m20, m21, m22, m23;
        public float m30, m31, m32, m33;

        public static Matrix4x4 zero => new Matrix4x4();

        public float this[int row, int column]
        {
            get => this[row + column * 4];
            set => this[row + column * 4] = value;
        }

        // Column-major index, as in Unity: index = row + column * 4.
        public float this[int index]
        {
            get => index switch
            {
                0 => m00, 1 => m10, 2 => m20, 3 => m30,
                4 => m01, 5 => m11, 6 => m21, 7 => m31,
                8 => m02, 9 => m12, 10 => m22, 11 => m32,
                12 => m03, 13 => m13, 14 => m23, 15 => m33,
                _ => throw new IndexOutOfRangeException("Invalid matrix index!"),
            };
            set
            {
                switch (index)
                {
                    case 0: m00 = value; break; case 1: m10 = value; break; case 2: m20 = value; break; case 3: m30 = value; break;
                    case 4: m01 = value; break; case 5: m11 = value; break; case 6: m21 = value; break; case 7: m31 = value; break;
                    case 8: m02 = value; break; case 9: m12 = value; break; case 10: m22 = value; break; case 11: m32 = value; break;
                    case 12: m03 = value; break; case 13: m13 = value; break; case 14: m23 = value; break; case 15: m33 = value; break;
                    default: throw new IndexOutOfRangeException("Invalid matrix index!");
                }
            }
        }

        // Translation * Rotation * Scale.
        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            q.Matrix3(out float r00, out float r01, out float r02, out float r10, out float r11, out float r12,
                      out float r20, out float r21, out float r22);
            return new Matrix4x4
            {
                m00 = r00 * s.x, m01 = r01 * s.y, m02 = r02 * s.z, m03 = pos.x,
                m10 = r10 * s.x, m11 = r11 * s.y, m12 = r12 * s.z, m13 = pos.y,
                m20 = r20 * s.x, m21 = r21 * s.y, m22 = r22 * s.z, m23 = pos.z,
                m33 = 1f,
            };
        }

        public void SetTRS(Vector3 pos, Quaternion q, Vector3 s) => this = TRS(pos, q, s);

        public Vector3 MultiplyPoint(Vector3 p)
        {
            float px = m00 * p.x + m01 * p.y + m02 * p.z + m03;
            float py = m10 * p.x + m11 * p.y + m12 * p.z + m13;
            float pz = m20 * p.x + m21 * p.y + m22 * p.z + m23;
            float pw = m30 * p.x + m31 * p.y + m32 * p.z + m33;
            float inv = 1f / pw;
            return new Vector3(px * inv, py * inv, pz * inv);
        }

        public Vector3 MultiplyPoint3x4(Vector3 p) => new Vector3(
            m00 * p.x + m01 * p.y + m02 * p.z + m03,
            m10 * p.x + m11 * p.y + m12 * p.z + m13,
            m20 * p.x + m21 * p.y + m22 * p.z + m23);

        public Vector3 MultiplyVector(Vector3 v) => new Vector3(
            m00 * v.x + m01 * v.y + m02 * v.z,
            m10 * v.x + m11 * v.y + m12 * v.z,
            m20 * v.x + m21 * v.y + m22 * v.z);

        // Gauss-Jordan elimination with partial pivoting, in double precision.
        public Matrix4x4 inverse
        {
            get
            {
                var a = new double[4, 8];
                for (int r = 0; r < 4; r++)
                {
                    for (int c = 0; c < 4; c++) a[r, c] = this[r, c];
                    a[r, 4 + r] = 1.0;
                }
                for (int col = 0; col < 4; col++)
                {
                    int pivot = col;
                    for (int r = col + 1; r < 4; r++)
                        if (Math.Abs(a[r, col]) > Math.Abs(a[pivot, col])) pivot = r;
                    if (Math.Abs(a[pivot, col]) < 1e-12) return zero;
                    if (pivot != col)
                        for (int c = 0; c < 8; c++) (a[col, c], a[pivot, c]) = (a[pivot, c], a[col, c]);
                    double inv = 1.0 / a[col, col];
                    for (int c = 0; c < 8; c++) a[col, c] *= inv;
                    for (int r = 0; r < 4; r++)
                    {
                        if (r == col || a[r, col] == 0.0) continue;
                        double f = a[r, col];
                        for (int c = 0; c < 8; c++) a[r, c] -= f * a[col, c];
                    }
                }
                var m = new Matrix4x4();
                for (int r = 0; r < 4; r++)
                    for (int c = 0; c < 4; c++)
                        m[r, c] = (float)a[r, 4 + c];
                return m;
            }
        }

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
        {
            var m = new Matrix4x4();
            for (int r = 0; r < 4; r++)
                for (int c = 0; c < 4; c++)
                    m[r, c] = a[r, 0] * b[0, c] + a[r, 1] * b[1, c] + a[r, 2] * b[2, c] + a[r, 3] * b[3, c];
            return m;
        }

        public bool Equals(Matrix4x4 o)
        {
            for (int i = 0; i < 16; i++)
                if (!this[i].Equals(o[i])) return false;
            return true;
        }

        public override bool Equals(object other) => other is Matrix4x4 m && Equals(m);

        public override int GetHashCode()
        {
            var h = new HashCode();
            for (int i = 0; i < 16; i++) h.Add(this[i]);
            return h.ToHashCode();
        }

        public override string ToString()
        {
            var ci = CultureInfo.InvariantCulture;
            return string.Format(ci, "{0:F5}\t{1:F5}\t{2:F5}\t{3:F5}\n{4:F5}\t{5:F5}\t{6:F5}\t{7:F5}\n{8:F5}\t{9:F5}\t{10:F5}\t{11:F5}\n{12:F5}\t{13:F5}\t{14:F5}\t{15:F5}\n",
                m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33);
        }
    }
}
