// Stand-in for the math types of Microsoft XNA Game Studio 3.1 (Microsoft.Xna.Framework).
// The math is real: vectors, matrices, planes, bounding spheres, rectangles and MathHelper compute
// what the game's gameplay code relies on, handing on to System.Numerics where it computes the same
// thing (conversions happen inside the static methods). The vectors are mutable structs with public
// fields, so that XmlSerializer can read level files into Vector3[]/Vector4[]. Only the members the
// game calls are here.
using System;
using Num = System.Numerics;

namespace Microsoft.Xna.Framework
{
    #region PlayerIndex

    /// <summary>
    /// One of the four controllers.
    /// </summary>
    public enum PlayerIndex
    {
        One,
        Two,
        Three,
        Four
    }

    #endregion

    #region MathHelper

    /// <summary>
    /// Common constants and scalar functions.
    /// </summary>
    public static class MathHelper
    {
        public const float Pi = (float)Math.PI;
        public const float PiOver2 = (float)(Math.PI / 2.0);
        public const float PiOver4 = (float)(Math.PI / 4.0);
        public const float TwoPi = (float)(Math.PI * 2.0);

        /// <summary>
        /// Converts degrees to radians.
        /// </summary>
        public static float ToRadians(float degrees)
        {
            return (float)(degrees * (Math.PI / 180.0));
        }

        /// <summary>
        /// The value, limited to min..max.
        /// </summary>
        public static float Clamp(float value, float min, float max)
        {
            if (value > max)
                value = max;
            if (value < min)
                value = min;
            return value;
        }

        /// <summary>
        /// Linear interpolation from value1 (amount 0) to value2 (amount 1).
        /// </summary>
        public static float Lerp(float value1, float value2, float amount)
        {
            return value1 + (value2 - value1) * amount;
        }
    }

    #endregion

    #region Vector2

    /// <summary>
    /// Two-component vector with public fields.
    /// </summary>
    [Serializable]
    public struct Vector2
    {
        public float X;
        public float Y;

        public Vector2(float x, float y)
        {
            X = x;
            Y = y;
        }

        public static Vector2 Zero
        {
            get { return new Vector2(0, 0); }
        }

        internal Num.Vector2 ToNumerics()
        {
            return new Num.Vector2(X, Y);
        }

        internal static Vector2 FromNumerics(Num.Vector2 v)
        {
            return new Vector2(v.X, v.Y);
        }

        public float Length()
        {
            return ToNumerics().Length();
        }

        /// <summary>
        /// Scales this vector to length 1 (a zero vector gives NaN components).
        /// </summary>
        public void Normalize()
        {
            this = FromNumerics(Num.Vector2.Normalize(ToNumerics()));
        }

        public static float Distance(Vector2 value1, Vector2 value2)
        {
            return Num.Vector2.Distance(value1.ToNumerics(), value2.ToNumerics());
        }

        public static Vector2 operator +(Vector2 a, Vector2 b)
        {
            return new Vector2(a.X + b.X, a.Y + b.Y);
        }

        public static Vector2 operator -(Vector2 a, Vector2 b)
        {
            return new Vector2(a.X - b.X, a.Y - b.Y);
        }


        public static Vector2 operator *(Vector2 value, float scaleFactor)
        {
            return new Vector2(value.X * scaleFactor, value.Y * scaleFactor);
        }

        public static Vector2 operator *(float scaleFactor, Vector2 value)
        {
            return new Vector2(value.X * scaleFactor, value.Y * scaleFactor);
        }

        public static Vector2 operator /(Vector2 value, float divider)
        {
            return new Vector2(value.X / divider, value.Y / divider);
        }

        public override string ToString()
        {
            return "{X:" + X + " Y:" + Y + "}";
        }
    }

    #endregion

    #region Vector3

    /// <summary>
    /// Three-component vector with public fields.
    /// </summary>
    [Serializable]
    public struct Vector3 : IEquatable<Vector3>
    {
        public float X;
        public float Y;
        public float Z;

        public Vector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public static Vector3 Zero
        {
            get { return new Vector3(0, 0, 0); }
        }

        /// <summary>
        /// (0, 0, -1): forward in a right-handed coordinate system.
        /// </summary>
        public static Vector3 Forward
        {
            get { return new Vector3(0, 0, -1); }
        }

        internal Num.Vector3 ToNumerics()
        {
            return new Num.Vector3(X, Y, Z);
        }

        internal static Vector3 FromNumerics(Num.Vector3 v)
        {
            return new Vector3(v.X, v.Y, v.Z);
        }

        public float Length()
        {
            return ToNumerics().Length();
        }

        /// <summary>
        /// Scales this vector to length 1 (a zero vector gives NaN components).
        /// </summary>
        public void Normalize()
        {
            this = FromNumerics(Num.Vector3.Normalize(ToNumerics()));
        }

        public static Vector3 Normalize(Vector3 value)
        {
            return FromNumerics(Num.Vector3.Normalize(value.ToNumerics()));
        }

        public static Vector3 Cross(Vector3 vector1, Vector3 vector2)
        {
            return FromNumerics(Num.Vector3.Cross(vector1.ToNumerics(), vector2.ToNumerics()));
        }

        public static float Dot(Vector3 vector1, Vector3 vector2)
        {
            return Num.Vector3.Dot(vector1.ToNumerics(), vector2.ToNumerics());
        }

        public static float Distance(Vector3 value1, Vector3 value2)
        {
            return Num.Vector3.Distance(value1.ToNumerics(), value2.ToNumerics());
        }

        public static Vector3 Lerp(Vector3 value1, Vector3 value2, float amount)
        {
            return FromNumerics(Num.Vector3.Lerp(value1.ToNumerics(), value2.ToNumerics(), amount));
        }

        /// <summary>
        /// Transforms a position (row vector, w = 1) by a matrix.
        /// </summary>
        public static Vector3 Transform(Vector3 position, Matrix matrix)
        {
            return FromNumerics(Num.Vector3.Transform(position.ToNumerics(), matrix.ToNumerics()));
        }

        /// <summary>
        /// Transforms a direction (row vector, w = 0) by a matrix.
        /// </summary>
        public static Vector3 TransformNormal(Vector3 normal, Matrix matrix)
        {
            return FromNumerics(Num.Vector3.TransformNormal(normal.ToNumerics(), matrix.ToNumerics()));
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        }


        public static Vector3 operator *(Vector3 value, float scaleFactor)
        {
            return new Vector3(value.X * scaleFactor, value.Y * scaleFactor, value.Z * scaleFactor);
        }

        public static Vector3 operator *(float scaleFactor, Vector3 value)
        {
            return new Vector3(value.X * scaleFactor, value.Y * scaleFactor, value.Z * scaleFactor);
        }

        public static Vector3 operator /(Vector3 value, float divider)
        {
            return new Vector3(value.X / divider, value.Y / divider, value.Z / divider);
        }

        public static bool operator ==(Vector3 a, Vector3 b)
        {
            return a.X == b.X && a.Y == b.Y && a.Z == b.Z;
        }

        public static bool operator !=(Vector3 a, Vector3 b)
        {
            return !(a == b);
        }

        public bool Equals(Vector3 other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            return obj is Vector3 && this == (Vector3)obj;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(X, Y, Z);
        }

        public override string ToString()
        {
            return "{X:" + X + " Y:" + Y + " Z:" + Z + "}";
        }
    }

    #endregion

    #region Vector4

    /// <summary>
    /// Four-component vector with public fields.
    /// </summary>
    [Serializable]
    public struct Vector4
    {
        public float X;
        public float Y;
        public float Z;
        public float W;

        public Vector4(Vector3 value, float w)
        {
            X = value.X;
            Y = value.Y;
            Z = value.Z;
            W = w;
        }

        internal Num.Vector4 ToNumerics()
        {
            return new Num.Vector4(X, Y, Z, W);
        }

        internal static Vector4 FromNumerics(Num.Vector4 v)
        {
            Vector4 r;
            r.X = v.X;
            r.Y = v.Y;
            r.Z = v.Z;
            r.W = v.W;
            return r;
        }

        /// <summary>
        /// Transforms a row vector by a matrix.
        /// </summary>
        public static Vector4 Transform(Vector4 vector, Matrix matrix)
        {
            return FromNumerics(Num.Vector4.Transform(vector.ToNumerics(), matrix.ToNumerics()));
        }

        public static Vector4 operator *(Vector4 value, float scaleFactor)
        {
            return FromNumerics(value.ToNumerics() * scaleFactor);
        }

        public override string ToString()
        {
            return "{X:" + X + " Y:" + Y + " Z:" + Z + " W:" + W + "}";
        }
    }

    #endregion

    #region Matrix

    /// <summary>
    /// 4x4 matrix for row vectors (v * M), right-handed; fields M11 to M44 as in System.Numerics.Matrix4x4.
    /// </summary>
    [Serializable]
    public struct Matrix
    {
        public float M11, M12, M13, M14;
        public float M21, M22, M23, M24;
        public float M31, M32, M33, M34;
        public float M41, M42, M43, M44;

        internal Num.Matrix4x4 ToNumerics()
        {
            return new Num.Matrix4x4(M11, M12, M13, M14, M21, M22, M23, M24,
                                     M31, M32, M33, M34, M41, M42, M43, M44);
        }

        internal static Matrix FromNumerics(Num.Matrix4x4 m)
        {
            Matrix r;
            r.M11 = m.M11; r.M12 = m.M12; r.M13 = m.M13; r.M14 = m.M14;
            r.M21 = m.M21; r.M22 = m.M22; r.M23 = m.M23; r.M24 = m.M24;
            r.M31 = m.M31; r.M32 = m.M32; r.M33 = m.M33; r.M34 = m.M34;
            r.M41 = m.M41; r.M42 = m.M42; r.M43 = m.M43; r.M44 = m.M44;
            return r;
        }

        public static Matrix Identity
        {
            get { return FromNumerics(Num.Matrix4x4.Identity); }
        }

        /// <summary>
        /// Spherical billboard: faces the camera from the object's position.
        /// </summary>
        public static Matrix CreateBillboard(Vector3 objectPosition, Vector3 cameraPosition,
            Vector3 cameraUpVector, Nullable<Vector3> cameraForwardVector)
        {
            Vector3 forward = cameraForwardVector.HasValue ? cameraForwardVector.Value : Vector3.Forward;
            return FromNumerics(Num.Matrix4x4.CreateBillboard(objectPosition.ToNumerics(), cameraPosition.ToNumerics(),
                cameraUpVector.ToNumerics(), forward.ToNumerics()));
        }

        /// <summary>
        /// Rotation by angle (radians) about axis: cos·I + (1 − cos)·a·aᵀ + sin·[a]×, written out so that an
        /// axis that is not of unit length gives that formula's result (System.Numerics goes through a
        /// quaternion, which differs for such an axis).
        /// </summary>
        public static Matrix CreateFromAxisAngle(Vector3 axis, float angle)
        {
            float x = axis.X, y = axis.Y, z = axis.Z;
            float s = (float)Math.Sin(angle);
            float c = (float)Math.Cos(angle);
            float t = 1.0f - c;
            Matrix r = Identity;
            r.M11 = c + t * x * x;
            r.M12 = t * x * y + s * z;
            r.M13 = t * x * z - s * y;
            r.M21 = t * x * y - s * z;
            r.M22 = c + t * y * y;
            r.M23 = t * y * z + s * x;
            r.M31 = t * x * z + s * y;
            r.M32 = t * y * z - s * x;
            r.M33 = c + t * z * z;
            return r;
        }

        public static Matrix CreateFromYawPitchRoll(float yaw, float pitch, float roll)
        {
            return FromNumerics(Num.Matrix4x4.CreateFromYawPitchRoll(yaw, pitch, roll));
        }

        public static Matrix CreateLookAt(Vector3 cameraPosition, Vector3 cameraTarget, Vector3 cameraUpVector)
        {
            return FromNumerics(Num.Matrix4x4.CreateLookAt(cameraPosition.ToNumerics(), cameraTarget.ToNumerics(),
                cameraUpVector.ToNumerics()));
        }

        public static Matrix CreatePerspectiveFieldOfView(float fieldOfView, float aspectRatio,
            float nearPlaneDistance, float farPlaneDistance)
        {
            return FromNumerics(Num.Matrix4x4.CreatePerspectiveFieldOfView(fieldOfView, aspectRatio,
                nearPlaneDistance, farPlaneDistance));
        }

        public static Matrix CreateRotationY(float radians)
        {
            return FromNumerics(Num.Matrix4x4.CreateRotationY(radians));
        }

        public static Matrix CreateScale(float scale)
        {
            return FromNumerics(Num.Matrix4x4.CreateScale(scale));
        }

        public static Matrix CreateTranslation(Vector3 position)
        {
            return FromNumerics(Num.Matrix4x4.CreateTranslation(position.ToNumerics()));
        }

        public static Matrix CreateTranslation(float xPosition, float yPosition, float zPosition)
        {
            return FromNumerics(Num.Matrix4x4.CreateTranslation(xPosition, yPosition, zPosition));
        }

        /// <summary>
        /// The inverse of an invertible matrix (a singular one gives NaN elements).
        /// </summary>
        public static Matrix Invert(Matrix matrix)
        {
            Num.Matrix4x4 result;
            Num.Matrix4x4.Invert(matrix.ToNumerics(), out result);
            return FromNumerics(result);
        }

        public static Matrix Transpose(Matrix matrix)
        {
            return FromNumerics(Num.Matrix4x4.Transpose(matrix.ToNumerics()));
        }

        public static Matrix operator *(Matrix matrix1, Matrix matrix2)
        {
            return FromNumerics(matrix1.ToNumerics() * matrix2.ToNumerics());
        }
    }

    #endregion

    #region Plane

    /// <summary>
    /// Plane Normal·p + D = 0.
    /// </summary>
    [Serializable]
    public struct Plane
    {
        public Vector3 Normal;
        public float D;

        /// <summary>
        /// Normal from X, Y, Z; D from W.
        /// </summary>
        public Plane(Vector4 value)
        {
            Normal = new Vector3(value.X, value.Y, value.Z);
            D = value.W;
        }
    }

    #endregion

    #region BoundingSphere

    /// <summary>
    /// Sphere used for collision tests.
    /// </summary>
    [Serializable]
    public struct BoundingSphere
    {
        public Vector3 Center;
        public float Radius;

        public BoundingSphere(Vector3 center, float radius)
        {
            Center = center;
            Radius = radius;
        }

        /// <summary>
        /// The smallest sphere that contains both spheres. When one already contains the other it is
        /// returned unchanged (so merging a sphere with itself gives it back).
        /// </summary>
        public static BoundingSphere CreateMerged(BoundingSphere original, BoundingSphere additional)
        {
            Vector3 offset = additional.Center - original.Center;
            float distance = offset.Length();
            if (distance + additional.Radius <= original.Radius)
                return original;
            if (distance + original.Radius <= additional.Radius)
                return additional;

            float radius = (distance + original.Radius + additional.Radius) / 2;
            Vector3 center = original.Center + offset * ((radius - original.Radius) / distance);
            return new BoundingSphere(center, radius);
        }

        /// <summary>
        /// True when the spheres overlap or touch.
        /// </summary>
        public bool Intersects(BoundingSphere sphere)
        {
            float radii = Radius + sphere.Radius;
            Vector3 offset = sphere.Center - Center;
            return Num.Vector3.Dot(offset.ToNumerics(), offset.ToNumerics()) <= radii * radii;
        }
    }

    #endregion

    #region Point and Rectangle

    /// <summary>
    /// Integer point.
    /// </summary>
    [Serializable]
    public struct Point
    {
        public int X;
        public int Y;

        public Point(int x, int y)
        {
            X = x;
            Y = y;
        }
    }

    /// <summary>
    /// Integer rectangle with public fields.
    /// </summary>
    [Serializable]
    public struct Rectangle
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;

        public Rectangle(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public int Left
        {
            get { return X; }
        }

        public int Right
        {
            get { return X + Width; }
        }

        public int Top
        {
            get { return Y; }
        }

        public int Bottom
        {
            get { return Y + Height; }
        }

        public Point Center
        {
            get { return new Point(X + Width / 2, Y + Height / 2); }
        }
    }

    #endregion
}
