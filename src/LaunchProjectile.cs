/*
 * Turns a weapon number into volleys of cannonballs taken from pools the ship owns. fire chooses
 * one or more firing patterns. Each pattern scans a pool for balls whose isActive is false,
 * switches them on and places them above the ship. It gives each ball a heading and a velocity
 * that mixes a fixed shot speed with the ship's own velocity, and plays a sound cue per ball.
 * Balls that are already active are skipped, so a pattern fires fewer balls, or none, once its
 * pool runs dry.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Solrizo;

namespace Solrizo
{
    class LaunchProjectile
    {
        /// <summary>
        /// These flags are only cleared in the constructor and not read in this class.
        /// </summary>
        public bool forwardShot;
        public bool backwardShot;
        public bool octaShot;
        public bool sideSplitShot;
        public bool frontSplitShot;
        public bool backSplitShot;

        public LaunchProjectile() 
        {
            forwardShot = false;
            backwardShot = false;
            octaShot = false;
            sideSplitShot = false;
            frontSplitShot = false;
            backSplitShot = false;
        }

        //This method takes in an integer, which represents the ship's weapon.
        //Depending on the weapon, it will call a different series of calls
        //to generate the projectiles in several different configurations.
        public void fire(ScreenManager screenManager, Ship playerShip, int fireType)
        {
            // Values outside 0 to 6 match no case and fire nothing. The combined patterns draw on
            // shared pools in the order written, so a later call only gets the balls the earlier
            // calls left inactive.
            switch(fireType)
            {
                case 0:
                    // Mode 0 takes the pair from the side pool; the combined patterns below pass
                    // 1, so their side pair comes from the front pool instead.
                    sideFire(screenManager, playerShip, 0);
                    break;
                case 1:
                    forwardFire(screenManager, playerShip);
                    break;
                case 2:
                    backwardFire(screenManager, playerShip);
                    break;
                case 3:
                    // Full ring: one ball forward, two at 45 degrees, two abeam, two at 135
                    // degrees and one astern. That is up to eight balls and eight sound cues,
                    // seven from the front pool and one from the back pool.
                    forwardFire(screenManager, playerShip);
                    frontAngleFire(screenManager, playerShip);
                    sideFire(screenManager, playerShip, 1);
                    backAngleFire(screenManager, playerShip);
                    backwardFire(screenManager, playerShip);
                    break;
                case 4:
                    // Six balls, all from the front pool; the single forward and astern shots of
                    // pattern 3 are left out.
                    frontAngleFire(screenManager, playerShip);
                    sideFire(screenManager, playerShip, 1);
                    backAngleFire(screenManager, playerShip);
                    break;
                case 5:
                    // The angled pair is claimed first, so if only one front ball is inactive, the
                    // angled pair uses it and the forward shot gets nothing.
                    frontAngleFire(screenManager, playerShip);
                    forwardFire(screenManager, playerShip);
                    break;
                case 6:
                    // The angled pair comes from the front pool and the single astern shot from
                    // the back pool.
                    backAngleFire(screenManager, playerShip);
                    backwardFire(screenManager, playerShip);
                    break;
            }
        }

        //This method loads a pair of projectiles, one to each side of the ship,
        //initializing their position, velocity, and orientation. The velocity
        //also carries part of the ship's own velocity.
        public void sideFire(ScreenManager screenManager, Ship playerShip, int mode)
        {
            // loadSide alternates between 0 and 1, so consecutive inactive balls go to opposite
            // sides; loadedOne and loadedTwo record that each side has received a ball.
            int loadSide = 0;
            int loadedOne = 0;
            int loadedTwo = 0;
            // Mode 0 uses the ship's side pool and any other mode uses the front pool. With only
            // one inactive ball, only the first side fires; with none, nothing happens and no
            // sound plays.
            foreach (Projectile cannonBall in (mode==0? playerShip.sideCannonBalls: playerShip.frontCannonBalls))
            {
                if (!cannonBall.isActive)
                {
                    // The cue plays once per ball, so a full pair plays it twice.
                    screenManager.soundBank.PlayCue("OneShot");

                    cannonBall.isActive = true;
                    cannonBall.position.X = playerShip.position.X;
                    // Side shots start 40 units above the ship, higher than the 15 used by every
                    // other pattern.
                    cannonBall.position.Y = playerShip.position.Y + 40;
                    cannonBall.position.Z = playerShip.position.Z;
                    if (loadSide == 0)
                    {
                        // The first ball is turned a quarter turn one way from the ship's heading
                        // and the second a quarter turn the other way.
                        cannonBall.orientation.Y = playerShip.orientation.Y + (float)Math.PI / 2;
                        loadedOne = 1;
                    }
                    else
                    {
                        cannonBall.orientation.Y = playerShip.orientation.Y - (float)Math.PI / 2;
                        loadedTwo = 1;
                    }
                    // The branches fold the angle into a quadrant and pick signs per quadrant;
                    // the bounds 0, pi/2, pi and -pi/2 each fall in one of them, so every heading
                    // gives the ball a direction.
                    float shotDirection = cannonBall.orientation.Y;
                    float xDir = 0;
                    float zDir = 0;
                    //we need to determine how the sin and cos results of our orientation affect our velocity vector
                    //we are localizing the orientation vector to a multiple of 90 degrees and doing different
                    //transformations of the direction vector to account for this
                    if (shotDirection >= 0 && shotDirection < MathHelper.PiOver2)
                    {
                        xDir = (float)Math.Sin(shotDirection);
                        zDir = (float)Math.Cos(shotDirection);
                    }
                    else
                    {
                        // Worked example: a heading of 3pi/4 folds to pi - 3pi/4 = pi/4, giving
                        // xDir 0.707 and zDir -cos(pi/4) = -0.707. A heading below -pi is first
                        // shifted up by pi and negated before the same sine and cosine step.
                        if ((shotDirection > 0 && shotDirection <= MathHelper.Pi) || (shotDirection < 0 && shotDirection < -MathHelper.Pi))
                        {
                            if (shotDirection > 0)
                            {
                                shotDirection = MathHelper.Pi - shotDirection;
                            }
                            else
                            {
                                shotDirection += MathHelper.Pi;
                                shotDirection *= -1;
                            }
                            xDir = (float)Math.Sin(shotDirection);
                            zDir = (float)Math.Cos(shotDirection);
                            zDir *= -1;
                            if ((xDir == 1 || xDir == -1) && zDir == 0)
                            {
                                zDir = xDir;
                                xDir = 0;
                            }
                        }
                        else
                        {
                            // Covers -pi to -pi/2 and anything above pi. For -3pi/4 the shift
                            // gives pi/4, and negating both parts gives xDir -0.707 and zDir
                            // -0.707.
                            if ((shotDirection < 0 && shotDirection < -MathHelper.PiOver2) || (shotDirection > 0 && shotDirection > MathHelper.Pi))
                            {
                                if (shotDirection < 0)
                                {
                                    shotDirection += MathHelper.Pi;
                                }
                                else
                                {
                                    shotDirection -= MathHelper.Pi;
                                }
                                xDir = (float)Math.Sin(shotDirection);
                                xDir *= -1;
                                zDir = (float)Math.Cos(shotDirection);
                                zDir *= -1;
                            }
                            else
                            {
                                // A heading of -pi/4 lands here: xDir = -sin(pi/4) = -0.707 and
                                // zDir = 0.707. A NaN heading matches no branch and leaves both at
                                // zero, so the ball then moves only with the ship's scaled
                                // velocity.
                                if (shotDirection < 0 && shotDirection >= -MathHelper.PiOver2)
                                {
                                    xDir = (float)Math.Sin(Math.Abs(shotDirection));
                                    zDir = (float)Math.Cos(Math.Abs(shotDirection));
                                    xDir *= -1;
                                }
                            }
                        }
                    }

                    // Shot speed is 10 along the aim, plus eight times the ship's velocity. A ball
                    // aimed along (1,0) from a ship moving at (0,0,2) gets (10, 0.2, 16). The
                    // small upward Y is unlike the -0.2 used by the other patterns.
                    cannonBall.velocity.X = xDir * 10 + playerShip.velocity.X*8;
                    cannonBall.velocity.Y = .2f;
                    cannonBall.velocity.Z = zDir * 10 + playerShip.velocity.Z*8;

                    // Toggling only after a ball is actually loaded means active balls in the pool
                    // never cause a side to be skipped.
                    if (loadSide == 0)
                    {
                        loadSide = 1;
                    }
                    else
                    {
                        loadSide = 0;
                    }
                    // Stopping once both sides have a ball keeps the rest of the pool free for
                    // later shots.
                    if (loadedOne == 1 && loadedTwo == 1)
                    {
                        break;
                    }
                }
            }
        }

        //This method generates a single projectile in the direction the ship is moving,
        //adding the ship's own velocity to the shot.
        public void forwardFire(ScreenManager screenManager, Ship playerShip)
        {
            // Takes the first inactive ball in the front pool and stops there; if every ball is
            // active, nothing fires and no sound plays.
            foreach (Projectile cannonBall in playerShip.frontCannonBalls)
            {
                if (!cannonBall.isActive)
                {
                    screenManager.soundBank.PlayCue("OneShot");

                    cannonBall.isActive = true;
                    cannonBall.position.X = playerShip.position.X;
                    cannonBall.position.Y = playerShip.position.Y + 15;
                    cannonBall.position.Z = playerShip.position.Z;

                    // Normalizing a zero vector gives NaN in XNA, so a stationary ship fires along
                    // its heading instead.
                    Vector2 v = new Vector2(playerShip.velocity.X, playerShip.velocity.Z);
                    if (v.Length() == 0)
                        v = new Vector2((float)Math.Sin(playerShip.orientation.Y), (float)Math.Cos(playerShip.orientation.Y));
                    v.Normalize();
                    // The aim is the unit direction of travel at speed 20, plus the ship's
                    // velocity. A ship moving at (3,0,4) gives v = (0.6,0.8) and a ball velocity
                    // of (15, -0.2, 20).
                    cannonBall.velocity.X = playerShip.velocity.X + v.X * 20;
                    cannonBall.velocity.Y = -.2f;
                    cannonBall.velocity.Z = playerShip.velocity.Z + v.Y * 20;

                    break;
                }
            }
        }

        //This method takes in a ship and then creates a pair of projectiles
        //at a 45 degree angle to either side of the ship's heading.
        public void frontAngleFire(ScreenManager screenManager, Ship playerShip)
        {
            // Uses the same pairing counters as the side shot, but always draws on the front pool.
            int loadSide = 0;
            int loadedOne = 0;
            int loadedTwo = 0;
            foreach (Projectile cannonBall in playerShip.frontCannonBalls)
            {
                if (!cannonBall.isActive)
                {
                    screenManager.soundBank.PlayCue("OneShot");

                    cannonBall.isActive = true;
                    cannonBall.position.X = playerShip.position.X;
                    cannonBall.position.Y = playerShip.position.Y + 15;
                    cannonBall.position.Z = playerShip.position.Z;
                    if (loadSide == 0)
                    {
                        // Eighth-turn offsets put the pair 45 degrees to either side of the
                        // heading. With heading 0, the first ball aims at (0.707, 0.707) through
                        // the first branch and the second at (-0.707, 0.707) through the last.
                        cannonBall.orientation.Y = playerShip.orientation.Y + (float)Math.PI / 4;
                        loadedOne = 1;
                    }
                    else
                    {
                        cannonBall.orientation.Y = playerShip.orientation.Y - (float)Math.PI / 4;
                        loadedTwo = 1;
                    }
                    float shotDirection = cannonBall.orientation.Y;
                    float xDir = 0;
                    float zDir = 0;
                    if (shotDirection >= 0 && shotDirection < MathHelper.PiOver2)
                    {
                        xDir = (float)Math.Sin(shotDirection);
                        zDir = (float)Math.Cos(shotDirection);
                    }
                    else
                    {
                        if ((shotDirection > 0 && shotDirection <= MathHelper.Pi) || (shotDirection < 0 && shotDirection < -MathHelper.Pi))
                        {
                            if (shotDirection > 0)
                            {
                                shotDirection = MathHelper.Pi - shotDirection;
                            }
                            else
                            {
                                shotDirection += MathHelper.Pi;
                                shotDirection *= -1;
                            }
                            xDir = (float)Math.Sin(shotDirection);
                            zDir = (float)Math.Cos(shotDirection);
                            zDir *= -1;
                            if ((xDir == 1 || xDir == -1) && zDir == 0)
                            {
                                zDir = xDir;
                                xDir = 0;
                            }
                        }
                        else
                        {
                            if ((shotDirection < 0 && shotDirection < -MathHelper.PiOver2) || (shotDirection > 0 && shotDirection > MathHelper.Pi))
                            {
                                if (shotDirection < 0)
                                {
                                    shotDirection += MathHelper.Pi;
                                }
                                else
                                {
                                    shotDirection -= MathHelper.Pi;
                                }
                                xDir = (float)Math.Sin(shotDirection);
                                xDir *= -1;
                                zDir = (float)Math.Cos(shotDirection);
                                zDir *= -1;
                            }
                            else
                            {
                                if (shotDirection < 0 && shotDirection >= -MathHelper.PiOver2)
                                {
                                    xDir = (float)Math.Sin(Math.Abs(shotDirection));
                                    zDir = (float)Math.Cos(Math.Abs(shotDirection));
                                    xDir *= -1;
                                }
                            }
                        }
                    }

                    // The aim speed is only 5 while the ship's velocity is scaled by 18, so a
                    // moving ship dominates the result. With heading 0 and ship velocity (0,0,1),
                    // the first ball gets (3.54, -0.2, 21.54).
                    cannonBall.velocity.X = xDir * 5 + playerShip.velocity.X * 18;
                    cannonBall.velocity.Y = -.2f;
                    cannonBall.velocity.Z = zDir * 5 + playerShip.velocity.Z * 18;

                    if (loadSide == 0)
                    {
                        loadSide = 1;
                    }
                    else
                    {
                        loadSide = 0;
                    }
                    // Breaking after the pair means a single call never claims more than two
                    // balls.
                    if (loadedOne == 1 && loadedTwo == 1)
                    {
                        break;
                    }
                }
            }
        }

        //This method generates a pair of projectiles at a 135 degree angle
        //to either side of the player's orientation.
        public void backAngleFire(ScreenManager screenManager, Ship playerShip)
        {
            // Pairs like the other two methods and also draws from the front pool, not the back
            // pool.
            int loadSide = 0;
            int loadedOne = 0;
            int loadedTwo = 0;
            foreach (Projectile cannonBall in playerShip.frontCannonBalls)
            {
                if (!cannonBall.isActive)
                {
                    screenManager.soundBank.PlayCue("OneShot");

                    cannonBall.isActive = true;
                    cannonBall.position.X = playerShip.position.X;
                    cannonBall.position.Y = playerShip.position.Y + 15;
                    cannonBall.position.Z = playerShip.position.Z;
                    if (loadSide == 0)
                    {
                        // Offsets of 3pi/4 aim the pair 135 degrees off the heading. With heading
                        // 0, the first ball folds to pi/4 in the second branch and aims at (0.707,
                        // -0.707); the second goes through the third branch and aims at (-0.707,
                        // -0.707).
                        cannonBall.orientation.Y = playerShip.orientation.Y + (float)(Math.PI/2 + Math.PI / 4);
                        loadedOne = 1;
                    }
                    else
                    {
                        cannonBall.orientation.Y = playerShip.orientation.Y - (float)(Math.PI / 2 + Math.PI / 4);
                        loadedTwo = 1;
                    }
                    float shotDirection = cannonBall.orientation.Y;
                    float xDir = 0;
                    float zDir = 0;
                    // Near a heading of pi, the first offset passes pi and reaches the third
                    // branch. Heading pi gives 7pi/4, which folds to 3pi/4, so xDir = -0.707 and
                    // zDir = 0.707.
                    if (shotDirection >= 0 && shotDirection < MathHelper.PiOver2)
                    {
                        xDir = (float)Math.Sin(shotDirection);
                        zDir = (float)Math.Cos(shotDirection);
                    }
                    else
                    {
                        if ((shotDirection > 0 && shotDirection <= MathHelper.Pi) || (shotDirection < 0 && shotDirection < -MathHelper.Pi))
                        {
                            if (shotDirection > 0)
                            {
                                shotDirection = MathHelper.Pi - shotDirection;
                            }
                            else
                            {
                                shotDirection += MathHelper.Pi;
                                shotDirection *= -1;
                            }
                            xDir = (float)Math.Sin(shotDirection);
                            zDir = (float)Math.Cos(shotDirection);
                            zDir *= -1;
                            if ((xDir == 1 || xDir == -1) && zDir == 0)
                            {
                                zDir = xDir;
                                xDir = 0;
                            }
                        }
                        else
                        {
                            if ((shotDirection < 0 && shotDirection < -MathHelper.PiOver2) || (shotDirection > 0 && shotDirection > MathHelper.Pi))
                            {
                                if (shotDirection < 0)
                                {
                                    shotDirection += MathHelper.Pi;
                                }
                                else
                                {
                                    shotDirection -= MathHelper.Pi;
                                }
                                xDir = (float)Math.Sin(shotDirection);
                                xDir *= -1;
                                zDir = (float)Math.Cos(shotDirection);
                                zDir *= -1;
                            }
                            else
                            {
                                if (shotDirection < 0 && shotDirection >= -MathHelper.PiOver2)
                                {
                                    xDir = (float)Math.Sin(Math.Abs(shotDirection));
                                    zDir = (float)Math.Cos(Math.Abs(shotDirection));
                                    xDir *= -1;
                                }
                            }
                        }
                    }

                    // Uses the same speed mix as the 45-degree pair, so a moving ship can carry
                    // these rearward balls forward. With heading 0 and ship velocity (0,0,1), the
                    // first ball's Z is -3.54 + 18 = 14.46.
                    cannonBall.velocity.X = xDir * 5 + playerShip.velocity.X * 18;
                    cannonBall.velocity.Y = -.2f;
                    cannonBall.velocity.Z = zDir * 5 + playerShip.velocity.Z * 18;

                    if (loadSide == 0)
                    {
                        loadSide = 1;
                    }
                    else
                    {
                        loadSide = 0;
                    }
                    if (loadedOne == 1 && loadedTwo == 1)
                    {
                        break;
                    }
                }
            }
        }

        //This method generates a projectile behind the ship.
        public void backwardFire(ScreenManager screenManager, Ship playerShip)
        {
            // Uses the back pool and, like the forward shot, claims at most one ball per call.
            foreach (Projectile cannonBall in playerShip.backCannonBalls)
            {
                if (!cannonBall.isActive)
                {
                    screenManager.soundBank.PlayCue("OneShot");

                    cannonBall.isActive = true;
                    cannonBall.position.X = playerShip.position.X;
                    cannonBall.position.Y = playerShip.position.Y + 15;
                    cannonBall.position.Z = playerShip.position.Z;

                    // The flipped normalized velocity aims the shot astern; the ship's own
                    // velocity is still added, so at high speed the ball can still move forward.
                    // A stationary ship uses its heading, as the forward shot does.
                    Vector2 v = new Vector2(playerShip.velocity.X, playerShip.velocity.Z);
                    if (v.Length() == 0)
                        v = new Vector2((float)Math.Sin(playerShip.orientation.Y), (float)Math.Cos(playerShip.orientation.Y));
                    v.Normalize();
                    v *= -1;
                    // Speed 10 astern: a ship moving at (3,0,4) gives v = (-0.6,-0.8) and a ball
                    // velocity of (-3, -0.2, -4).
                    cannonBall.velocity.X = playerShip.velocity.X + v.X * 10;
                    cannonBall.velocity.Y = -.2f;
                    cannonBall.velocity.Z = playerShip.velocity.Z + v.Y * 10;

                    break;
                }
            }
        }
    }
}
