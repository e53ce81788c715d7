/*
 * Holds one track sample: elapsed seconds, x and y offsets, speed, gx and gy, plus len and
 * runtime. A sample can be built from an AsGpsRmcLeaf relative to a start time and a centre point,
 * copied from another sample, given raw values, or parsed from a bracketed comma-separated text.
 * Java-style serialization is routed through IKVM's helpers in both directions.
 */
using System;
using System.Runtime.Serialization;
using System.Security;
using IKVM.Attributes;
using IKVM.Runtime;
using ikvm.@internal;
using java.io;
using java.lang;
using java.util.logging;
using System.Runtime.CompilerServices;


namespace jp
{
	
	namespace mivalia
	{
		namespace qualator
		{
			namespace gpsutils
			{
				[Implements(new string[]
					{
						"java.io.Serializable"
					}), global::System.Serializable]
				public class JsCoor : global::java.lang.Object, global::java.io.Serializable.__Interface, global::System.Runtime.Serialization.ISerializable
				{
					public float gy;

					public float spd;

					// When built from an AsGpsRmcLeaf, x and y hold tenths of a metre east and
					// north of the centre point, and they are negative to the west and south.
					public int x;

					public int y;

					public float time;

					// Only the copy constructor and deserialization set len and runtime, so every
					// other constructor leaves them at 0.
					public float len;

					public float gx;

					public float runtime;

					private const long serialVersionUID = 1L;

					[LineNumberTable(new byte[]
						{
							159, 180, 136, 154, 
							108, 13, 199, 108, 
							13, 167, 127, 0, 
							127, 0, 127, 1, 
							127, 1, 116, 108, 
							108
						}), MethodImpl(MethodImplOptions.NoInlining)]
					[Modifiers(Modifiers.Public)]
					public JsCoor(global::jp.mivalia.qualator.gpsutils.AsGpsRmcLeaf rmc, long startunixtime_ms, global::jp.mivalia.qualator.gpsutils.LatLon128 center) : base()
					{
						// Milliseconds since the start, converted to seconds: a record 1500 ms
						// after startunixtime_ms gives 1.5, and an earlier record gives a negative
						// time.
						this.time = (float)((rmc.mMillis - startunixtime_ms) / 1000.0);
						// Each distance is measured along one axis only: dx keeps the latitude at
						// the centre and moves only the longitude, and dy does the reverse. The
						// checks below then give each distance its sign.
						double dx = global::jp.mivalia.qualator.gpsutils.FLSingleton.getLineLength128(center.mLonX128, center.mLatY128, rmc.m_LonX128, center.mLatY128);
						double dy = global::jp.mivalia.qualator.gpsutils.FLSingleton.getLineLength128(center.mLonX128, center.mLatY128, center.mLonX128, rmc.m_LatY128);
						if (rmc.m_LonX128 < center.mLonX128)
						{
							dx *= -1.0;
						}
						if (rmc.m_LatY128 < center.mLatY128)
						{
							dy *= -1.0;
						}
						// Metres times ten, rounded to the nearest whole: 12.34 m gives 123 and
						// -12.34 m gives -123.
						this.x = ByteCodeHelper.d2i(global::System.Math.Floor(dx * 10.0 + 0.5));
						this.y = ByteCodeHelper.d2i(global::System.Math.Floor(dy * 10.0 + 0.5));
						// The record holds speed in tenths of km/h, so a stored value of 523
						// becomes 52.3.
						this.spd = rmc.m_SpdKmhx10 / 10f;
						this.gx = rmc.mGx;
						this.gy = rmc.mGy;
					}

					[LineNumberTable(new byte[]
						{
							159, 160, 136, 107, 
							103, 103, 107, 107, 
							107
						}), MethodImpl(MethodImplOptions.NoInlining)]
					[Modifiers(Modifiers.Public)]
					public JsCoor() : base()
					{
						// Every value starts at zero, and len and runtime keep their default of 0
						// as well.
						this.time = 0f;
						this.x = (this.y = 0);
						this.spd = 0f;
						this.gx = (this.gy = 0f);
					}

					[LineNumberTable(new byte[]
						{
							159, 169, 136, 108, 
							108, 108, 108, 108, 
							108, 108, 108
						}), MethodImpl(MethodImplOptions.NoInlining)]
					[Modifiers(Modifiers.Public)]
					public JsCoor(global::jp.mivalia.qualator.gpsutils.JsCoor jsCoor) : base()
					{
						// A field-by-field copy that includes len and runtime, which the other
						// constructors never set.
						this.time = jsCoor.time;
						this.x = jsCoor.x;
						this.y = jsCoor.y;
						this.spd = jsCoor.spd;
						this.gx = jsCoor.gx;
						this.gy = jsCoor.gy;
						this.len = jsCoor.len;
						this.runtime = jsCoor.runtime;
					}

					[LineNumberTable(new byte[]
						{
							5, 136, 104, 103, 
							103, 105, 105, 105
						}), MethodImpl(MethodImplOptions.NoInlining)]
					[Modifiers(Modifiers.Public)]
					public JsCoor(float time, int x, int y, float spd, float gx, float gy) : base()
					{
						this.time = time;
						this.x = x;
						this.y = y;
						this.spd = spd;
						this.gx = gx;
						this.gy = gy;
					}

					[LineNumberTable(new byte[]
						{
							14, 136, 113, 113, 
							108, 137, 110, 110, 
							110, 110, 110, 127, 
							14, 102
						}), MethodImpl(MethodImplOptions.NoInlining)]
					[Modifiers(Modifiers.Public)]
					public JsCoor(string jsonNode) : base()
					{
						// The brackets are stripped before splitting, so
						// "[1.5,12,-3,40.2,0.1,0.2]" yields six parts in the order time, x, y,
						// spd, gx, gy.
						string str = global::java.lang.String.instancehelper_replaceAll(jsonNode, "\\[", "");
						str = global::java.lang.String.instancehelper_replaceAll(str, "\\]", "");
						string[] parts = global::java.lang.String.instancehelper_split(str, ",");
						// With fewer than six parts the sample stays all zero, and any parts after
						// the sixth are ignored.
						if (parts.Length < 6)
						{
							return;
						}
						// Parsing stops at the first bad value, so fields parsed before it keep
						// their values and the rest stay 0. For example, a bad x leaves time set
						// and everything else at zero.
						try
						{
							this.time = global::java.lang.Float.parseFloat(parts[0]);
							this.x = global::java.lang.Integer.parseInt(parts[1]);
							this.y = global::java.lang.Integer.parseInt(parts[2]);
							this.spd = global::java.lang.Float.parseFloat(parts[3]);
							this.gx = global::java.lang.Float.parseFloat(parts[4]);
							this.gy = global::java.lang.Float.parseFloat(parts[5]);
						}
						catch (global::System.Exception ex)
						{
							// Only errors that map to a Java exception, such as a number-format
							// error, are swallowed here, and any other exception is rethrown.
							if (ByteCodeHelper.MapException<global::java.lang.Exception>(ex, ByteCodeHelper.MapFlags.Unused) == null)
							{
								throw;
							}
						}
					}

					// Writing and reading the fields are both delegated to IKVM's serialization
					// helper, which keeps .NET serialization in line with the Java Serializable
					// contract.
					[SecurityCritical, HideFromJava]
					protected virtual void GetObjectData(SerializationInfo info, StreamingContext context)
					{
						global::ikvm.@internal.Serialization.writeObject(this, info);
					}

					[Modifiers(Modifiers.Final | Modifiers.Private)]
					void global::System.Runtime.Serialization.ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
					{
						this.GetObjectData(info, context);
					}

					[HideFromJava]
					protected JsCoor(SerializationInfo info, StreamingContext context)
					{
						global::ikvm.@internal.Serialization.readObject(this, info);
					}
				}
			}
		}
	}
}
