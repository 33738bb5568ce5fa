namespace RalteNex
{
	using System;
	using UnityEngine;
	using ObjectPool;
	using JetBrains.Annotations;
	using System.Diagnostics.CodeAnalysis;
	using System.Runtime.CompilerServices;

	/// <summary>
	/// Class that contains some handy extension methods.
	/// </summary>
	[PublicAPI]
	public static class Extensions
	{
		#region Vector3 XY plane extension methods
		/// <summary>
		/// Gets the distance between vectors in the XY plane. Beware of sqrt square!
		/// </summary>
		/// <returns>The distance in the XY plane between vectors.</returns>
		/// <param name="a">A.</param>
		/// <param name="b">Vector 3 to compare with.</param>
		public static float DistanceV2(this Vector3 a, Vector3 b)
		{
			return Mathf.Sqrt(a.SqrDistanceV2(b));
		}

		/// <summary>
		/// Gets the dictance in the XY plane between vectors. This one is faster than <see cref="DistanceV2"/> as it computers only the square of the distance.
		/// </summary>
		/// <returns>The dictance in the XY plane between vectors.</returns>
		/// <param name="a">A.</param>
		/// <param name="b">Vector 3 to compare with.</param>
		public static float SqrDistanceV2(this Vector3 a, Vector3 b)
		{
			Vector3 ba = a - b;
			return ba.DotV2(ba);
		}

		/// <summary>
		/// Calculates the dot product between two vectors in the XY plane.
		/// </summary>
		/// <returns>Dot product.</returns>
		/// <param name="a">A.</param>
		/// <param name="b">Vector 3 to calculate dot product with.</param>
		public static float DotV2(this Vector3 a, Vector3 b)
		{
			return a.x * b.x + a.y * b.y;
		}

		/// <summary>
		/// Calculates the cross product between two vectors in the XY plane.
		/// </summary>
		/// <returns>Cross product.</returns>
		/// <param name="a">A.</param>
		/// <param name="b">Vector 3 to calculate cross product with.</param>
		public static float CrossV2(this Vector3 a, Vector3 b)
		{
			return a.x * b.y - a.y * b.x;
		}

		/// <summary>
		/// Calculates the length of a vector in the XY plane.
		/// </summary>
		/// <returns>Vector length.</returns>
		/// <param name="a">A.</param>
		public static float LengthV2(this Vector3 a)
		{
			return Mathf.Sqrt(a.x * a.x + a.y * a.y);
		}

		/// <summary>
		/// Calculates the squared length of a vector in the XY plane.
		/// </summary>
		/// <returns>Vector squared length.</returns>
		/// <param name="a">A.</param>
		public static float SqrLengthV2(this Vector3 a)
		{
			return a.x * a.x + a.y * a.y;
		}

		/// <summary>
		/// Normalizes vector in the XY plane.
		/// </summary>
		/// <returns>Normalized vector.</returns>
		/// <param name="a">A.</param>
		public static Vector3 NormalizeV2(this Vector3 a)
		{
			float len = Mathf.Sqrt(a.x * a.x + a.y * a.y);
			// A zero-length XY part returns zero x and y instead of dividing by zero; z is always
			// kept.
			if (len <= float.Epsilon)
			{
				return new Vector3(0f, 0f, a.z);
			}

			return new Vector3(a.x / len, a.y / len, a.z);
		}
		#endregion

		#region Vector3 XZ plane extension methods

		/// <summary>
		/// Gets the rotation that orients to right side.
		/// </summary>
		/// <returns>The right.</returns>
		/// <param name="a">Use xy as basis for rotation.</param>
		public static Quaternion RotationRightV2(this Vector3 a)
		{
			// Uses z as scratch space to rotate (x, y) by 90 degrees to (-y, x), then clears z.
			a.z = a.x;
			a.x = -a.y;
			a.y = a.z;
			a.z = 0f;

			// Turns about the Z axis so that the object's up points along the rotated vector,
			// which puts its right along the input.
			return Quaternion.LookRotation(Vector3.forward, a);
		}
		#endregion

		#region Vector2 helpers
		public static Quaternion RotationRight(this Vector2 a)
		{
			return Quaternion.LookRotation(Vector3.forward, new Vector2(-a.y, a.x));
		}		
		#endregion

        #region String helpers
        /// <summary>
        /// Returns string if is not null or empty, defaultValue otherwise
        /// </summary>
        /// <param name="a">Source string to test</param>
        /// <param name="b">Default value</param>
        public static string IfEmpty(this string a, string b)
        {
            return string.IsNullOrEmpty(a) ? b : a;
        }

        /// <summary>
        /// Returns string if is not null or empty or whitespace, defaultValue otherwise
        /// </summary>
        /// <param name="a">Source string to test</param>
        /// <param name="b">Default value</param>
        public static string IfWhiteSpace(this string a, string b)
        {
            return PPText.IsNullOrWhiteSpace(a) ? b : a;
        }
        #endregion
        #region Referencable helpers
        /// <summary>
        /// Retain the specified <see cref="IPooledObject"/>.
        /// </summary>
        /// <typeparam name="T">A generic class.</typeparam>
        /// <param name="obj">Object.</param>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "<Pending>")]
		public static T Retain<T>(this T obj) where T : class
		{
			if (obj == null)
			{
				return null;
            }

			var referencable = obj as IPooledObject;
			if (referencable != null)
			{
				// Returns what Retain() returns rather than obj itself; the cast throws if that
				// object is not a T.
				return (T)referencable.Retain();
			}
			return obj;
		}

        /// <summary>
        ///  Releases the specified <see cref="IPooledObject"/> which decreases references count.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "<Pending>")]
		public static void Release(this object obj)
		{
			// Objects that are not pooled are ignored, so Release can be called on any reference.
			if (obj == null)
			{
				return;
			}

			var referencable = obj as IPooledObject;
			if (referencable != null)
			{
                referencable.Release();
			}
		}

		#endregion
	}
}
