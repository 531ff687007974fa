/*
 * A shore cannon that turns toward and shoots at the nearest enemy ship within 700 units. When
 * playerControlled is set, it also shoots at the nearest active hunter or enraged hunter, but only
 * while the controlling player's ship is within 1500 units. UpdatePort runs once per frame: it
 * advances the shared attack timer, picks targets, and gets a turn change from rote that is added
 * into Yrotation. It fires through FireCannonBall and then moves the balls in UpdateCannonBalls.
 * Yrotation works as a turn speed: each targeting branch adds it to orientation.Y before the speed
 * itself is adjusted.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

namespace Solrizo {
	class Port : GameObject {
		public float Yrotation;
		public float MaxRotate = MathHelper.PiOver2*4/3; // 120 degrees
		public Projectile[] portCannonBalls; // Make a list of projectiles
		public BoundingSphere boundingSphere;
		public Team myTeam;
		public bool playerControlled;

		/// <summary>
		/// The pool holds one ball, so FireCannonBall does nothing while that ball is still in
		/// flight, whatever the timer says.
		/// </summary>
		private int portMaxCannonBalls = 1;
		private TimeSpan timeSinceLastAttack = TimeSpan.Zero;
		private TimeSpan portRumbleTime = TimeSpan.FromMilliseconds(900);

		/// <summary>
		/// Used as an index into opponents whenever playerControlled is set, so opponents must then
		/// have at least five entries.
		/// </summary>
		public int controlPlayerIndex = 4;

		public Port(ContentManager content, Vector3 mySpawnLoc, Team team, Terrain land, GraphicsDevice device) {
			model = content.Load<Model>("Models\\CityCannon");
			scale = 10;
			position = mySpawnLoc;

			float heightFromTerrain = 0.0f;
			land.heightMapInfo.GetHeight(mySpawnLoc, out heightFromTerrain);
			// Height is set by a fixed 45-unit raise over the spawn point's own Y.
			position.Y += 45;
			Vector3 normalV;
			land.heightMapInfo.GetNormal(mySpawnLoc, out normalV);
			// offAngle is the first-quadrant angle of the terrain normal's horizontal part,
			// measured from +Z. The branches below move it into the right quadrant, giving the
			// same yaw as Atan2(normal.X, normal.Z). For example, a normal of (1, ?, -1) gives
			// offAngle = π/4, and the X>=0, Z<0 branch gives π - π/4 = 3π/4. This matches the
			// convention rote uses for aiming.
			float offAngle = (float)Math.Atan2(Math.Abs(normalV.X), Math.Abs(normalV.Z));
			if (normalV.X >= 0 && normalV.Z >= 0) {
				orientation = new Vector3(0, offAngle, 0);
			}
			else if (normalV.X >= 0 && normalV.Z < 0) {
				orientation = new Vector3(0, (float)(Math.PI - offAngle), 0);
			}
			else if (normalV.X < 0 && normalV.Z < 0) {
				orientation = new Vector3(0, (float)(-Math.PI + offAngle), 0);
			}
			else {
				orientation = new Vector3(0, -offAngle, 0);
			}

			isActive = true;

			myTeam = team;

			playerControlled = false;

			controlPlayerIndex = 4;

			// Uses the first mesh's sphere scaled by 10 and recentred on the port's position, so
			// any offset of the mesh's own centre is dropped.
			boundingSphere = model.Meshes[0].BoundingSphere;
			boundingSphere.Radius *= scale;
			boundingSphere.Center = position;

			/* Cannon balls */
			portCannonBalls = new Projectile[portMaxCannonBalls];
			for (int i = 0; i < portMaxCannonBalls; i++) {
				portCannonBalls[i] = new Projectile(content);
				portCannonBalls[i].model = content.Load<Model>("Models\\CannonBall");
				portCannonBalls[i].scale = 0.3f;
				portCannonBalls[i].orientation = new Vector3(0, 0, 0);
				portCannonBalls[i].isActive = false;
			}
		}

		/// <summary>
		/// Only the team and activity change; position, orientation, turn speed and the attack
		/// timer carry over.
		/// </summary>
		public void respawn(Team newTeam) {
			myTeam = newTeam;
			isActive = true;
		}

		public void UpdatePort(ScreenManager ScreenManager, Player[] opponents, Hunter[] hunters, EnrageHunter[] ehunters, Water sea, GameTime gameTime, HeightMapInfo heightMapInfo) {
			timeSinceLastAttack += gameTime.ElapsedGameTime;

			// Index 0 seeds the search, so a same-team ship at index 0 starts the search at
			// float.MaxValue and any enemy will replace it.
			int closestE = 0;
			float closestD = 0;
			Vector2 port = new Vector2(position.X, position.Z);
			Vector2 opponent = new Vector2(0, 0);
			for (int i = 0; i < opponents.Length; i++) {
				opponent = new Vector2(opponents[i].myShip.position.X, opponents[i].myShip.position.Z);
				// A ship of the port's own team counts as out of range, so only enemies are sought.
				float dist = myTeam != opponents[i].myTeam ? Vector2.Distance(port, opponent) : float.MaxValue;
				if (i > 0) {
					if (dist < closestD) {
						closestE = i;
						closestD = dist;
					}
				}
				else {
					closestD = dist;
				}
			}
			// Only the single closest enemy ship is tested, so a nearer teammate does not block the
			// shot. Opponents must be non-empty, since element 0 seeds the search.
			if (closestD < 700 && myTeam != opponents[closestE].myTeam) {
				Steering s = rote(new Vector2(opponents[closestE].myShip.position.X, opponents[closestE].myShip.position.Z));
				// The previous frame's turn speed is applied first, so the new change from rote
				// takes effect one frame later.
				orientation.Y += Yrotation;
				Yrotation += s.rotation;
				// The 500 ms cooldown is shared by ships, hunters and enraged hunters, because
				// every branch that fires resets the same timer.
				if (timeSinceLastAttack.TotalMilliseconds > 500) {
					FireCannonBall(new Vector2(opponents[closestE].myShip.position.X, opponents[closestE].myShip.position.Z));
					timeSinceLastAttack = TimeSpan.Zero;
				}
			}
			if (playerControlled) {
				if (hunters.Length != 0) {
					int closestH = 0;
					float closestHD = float.MaxValue;
					port = new Vector2(position.X, position.Z);
					opponent = new Vector2(0, 0);
					// Inactive hunters are skipped; if none are active, closestHD stays at
					// float.MaxValue and the range test below fails.
					for (int i = 0; i < hunters.Length; i++) {
						if (hunters[i].isActive) {
							opponent = new Vector2(hunters[i].position.X, hunters[i].position.Z);
							float dist = Vector2.Distance(port, opponent);
							if (dist < closestHD) {
								closestH = i;
								closestHD = dist;
							}
						}
					}
					Vector2 controlPlayer = new Vector2(opponents[controlPlayerIndex].myShip.position.X, opponents[controlPlayerIndex].myShip.position.Z);
					float controlD = Vector2.Distance(port, controlPlayer);
					if (closestHD < 700 && controlD < 1500) {
						Steering sH = rote(new Vector2(hunters[closestH].position.X, hunters[closestH].position.Z));
						// Each branch that has a target in range adds Yrotation to the orientation
						// again, so the port can turn up to three times in one frame.
						orientation.Y += Yrotation;
						Yrotation += sH.rotation;
						if (timeSinceLastAttack.TotalMilliseconds > 500) {
							// A sinking hunter is still turned toward but not fired on, and the
							// cooldown is not reset.
							if (!hunters[closestH].isSinking) {
								FireCannonBall(new Vector2(hunters[closestH].position.X, hunters[closestH].position.Z));
								timeSinceLastAttack = TimeSpan.Zero;
							}
						}
					}
				}

				// Same selection and firing logic as for hunters, applied to enraged hunters.
				if (ehunters.Length != 0) {
					int closestH = 0;
					float closestHD = float.MaxValue;
					port = new Vector2(position.X, position.Z);
					opponent = new Vector2(0, 0);
					for (int i = 0; i < ehunters.Length; i++) {
						if (ehunters[i].isActive) {
							opponent = new Vector2(ehunters[i].position.X, ehunters[i].position.Z);
							float dist = Vector2.Distance(port, opponent);
							if (dist < closestHD) {
								closestH = i;
								closestHD = dist;
							}
						}
					}
					Vector2 controlPlayer = new Vector2(opponents[controlPlayerIndex].myShip.position.X, opponents[controlPlayerIndex].myShip.position.Z);
					float controlD = Vector2.Distance(port, controlPlayer);
					if (closestHD < 700 && controlD < 1500) {
						Steering sH = rote(new Vector2(ehunters[closestH].position.X, ehunters[closestH].position.Z));
						orientation.Y += Yrotation;
						Yrotation += sH.rotation;
						if (timeSinceLastAttack.TotalMilliseconds > 500) {
							if (!ehunters[closestH].isSinking) {
								FireCannonBall(new Vector2(ehunters[closestH].position.X, ehunters[closestH].position.Z));
								timeSinceLastAttack = TimeSpan.Zero;
							}
						}
					}
				}
			}
			// Balls keep moving each frame even when no target is in range.
			UpdateCannonBalls(ScreenManager, opponents, hunters, ehunters, sea);
		}

		public void UpdateCannonBalls(ScreenManager ScreenManager, Player[] opponents, Hunter[] hunters, EnrageHunter[] ehunters, Water sea) {
			foreach (Projectile proj in portCannonBalls) {
				if (proj.isActive) {
					// The velocity is added once per call, with no scaling by elapsed time.
					proj.position.X += proj.velocity.X;
					proj.position.Y += proj.velocity.Y;
					proj.position.Z += proj.velocity.Z;
					proj.boundingSphere.Center = proj.position;

					/* Colliding with other Ships */
					foreach (Player s in opponents) {
						// Inactive ships, sinking ships and ships of the port's own team are
						// ignored. A hit removes 50 health and rumbles that player's controller
						// for 900 ms.
						if (s.myShip.isActive && !s.isSinking) {
							if (s.myTeam != myTeam) {
								if (proj.boundingSphere.Intersects(s.myBoundingSphere)) {
									// The loop keeps checking after a hit, so a ball overlapping
									// two targets in the same frame damages both.
									proj.isActive = false;
									s.myShip.myHealth -= 50;
									ScreenManager.soundBank.PlayCue("wood");
									ScreenManager.gameRumble.rumble(s.myControllerIndex, portRumbleTime);
								}
							}
						}
					}

					/* Colliding with other Hunters */
					if (playerControlled) {
						foreach (Hunter h in hunters) {
							if (h.isActive && !h.isSinking) {
								if (proj.boundingSphere.Intersects(h.myBoundingSphere)) {
									proj.isActive = false;
									h.health -= 50;
									ScreenManager.soundBank.PlayCue("wood");
								}
							}
						}
						foreach (EnrageHunter eH in ehunters) {
							if (eH.isActive && !eH.isSinking) {
								if (proj.boundingSphere.Intersects(eH.myBoundingSphere)) {
									proj.isActive = false;
									eH.health -= 50;
									ScreenManager.soundBank.PlayCue("wood");
								}
							}
						}
					}
				}//end if(isActive)

				/* Collision with the Water */
				if (proj.position.Y < sea.waterHeight ) {
					proj.isActive = false;
				}
			}//End for each cannon Ball

		}

		/* Fires a cannon Ball and initializes position, orientation, and velocity */
		public void FireCannonBall(Vector2 opponent) {
			foreach (Projectile proj in portCannonBalls) {
				if (!proj.isActive) {
					proj.isActive = true;

					proj.position.X = position.X;
					proj.position.Y = position.Y + 5;
					proj.position.Z = position.Z;

					// opponent.Y holds the target's world Z.
					Vector2 direction = new Vector2(opponent.X - position.X, opponent.Y - position.Z);
					direction.Normalize();

					proj.orientation.Y = (float)Math.Atan2(direction.Y, direction.X);
					// The horizontal speed is 5 per update, and the fixed 0.2 downward drift does
					// not accelerate.
					proj.velocity.X = direction.X * 5.0f;
					proj.velocity.Y = -0.2f;
					proj.velocity.Z = direction.Y * 5.0f;
					// Only the first free pooled ball is launched.
					break;
				}
			}
		}

		/* Implements rotating towards a target */
		Steering rote(Vector2 target) {
			/* Steering object */
			Steering just = new Steering(); //You just rotated,

			/* Rotation Variables */
			float maxRotate = MathHelper.PiOver2 / 8; //Maximum Rotation Speed
			// These local limits are separate from the MaxRotate field: full turning speed is π/16
			// ≈ 0.196 rad per update, and the stop threshold is π/32 ≈ 0.098 rad.
			float slowRotate = MathHelper.PiOver2 / 16; //Slowing Rotation Speed
			float rotationRadius = 1.0f; //Radius for Max to Slowing Rotation (RADIANS)
			float slowingRadius = 1.0f; //Radius for full rotation to stop (RADIANS)

			float rotationSize = 0.0f; //Difference between target and enemy (RADIANS)
			float rotationSizeAbsolute = 0.0f; //Difference between target and enemy (RADIANS) - Absolute Value
			float rotationDirection; //Direction to go in order to reach target (RADIANS)
			float rotationAbsolute = 0.0f; //Absolute value of calculatedRotation variable (RADIANS)
			float targetRadians = 0.0f; //Target location in radians

			// The heading to the target is atan2(dx, dz), the same convention as the constructor's
			// yaw.
			targetRadians = (float)Math.Atan2(target.X - position.X, target.Y - position.Z);

			/* Rotation Calculation */
			rotationSize = targetRadians - orientation.Y; //Implements Orientation
			// A single ±2π correction makes the port turn the short way. For example, a target at
			// 170° with orientation -170° gives 340°, which becomes -20°.
			if (rotationSize > MathHelper.Pi) //Does not rotate around the wrong way.
				rotationSize -= MathHelper.TwoPi;
			else if (rotationSize < -MathHelper.Pi)
				rotationSize += MathHelper.TwoPi;

			rotationSizeAbsolute = Math.Abs(rotationSize);

			// Returning -Yrotation means the caller's addition brings the turn speed to zero, so
			// the port stops once it is within about 5.6°.
			if (rotationSizeAbsolute < slowRotate) {
				just.rotation = (-Yrotation);
				return just;
			}

			// Beyond 1 radian the desired speed is the full 0.196 rad per update; closer in it
			// scales linearly, so a 0.5 rad gap gives 0.098.
			if (rotationSizeAbsolute > rotationRadius)
				rotationDirection = maxRotate;
			else
				rotationDirection = maxRotate * Math.Abs(rotationSize) / rotationRadius; //Sets current rotation

			// This multiplies by +1 or -1 to take the sign of the angle gap.
			rotationDirection *= rotationSize / rotationSizeAbsolute; //Sets direction
			// The result is the change needed to reach the desired speed, because the caller adds
			// it to Yrotation. Dividing by slowingRadius = 1 leaves it unchanged.
			just.rotation = rotationDirection - Yrotation;
			just.rotation /= slowingRadius; //Is needed since time does not constantly update

			rotationAbsolute = Math.Abs(just.rotation);
			// This clamps the change to 0.196 in size. For example, reversing from +0.196 to
			// -0.196 needs -0.393, which is limited to -0.196, so the reversal takes two frames.
			if (rotationAbsolute > maxRotate) {
				just.rotation /= rotationAbsolute;
				just.rotation *= maxRotate;
			}
			/* End Rotation Calculation */

			return just;
		}
	}
}
