/*
 * Holds a camera's placement and builds the matrices a 3D scene is drawn with, plus views mirrored
 * about a water plane for reflections. Callers set position, lookAt and viewport, then call Update
 * to refresh the view, projection and both mirrored views. Reset restores offset, up vector and
 * direction but leaves position and lookAt as they are.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Solrizo
{
    class Camera
    {
        public Vector3 position;
        public Vector3 reflCameraPosition;

        public Vector3 lookAt;
        public Vector3 upVector;

        public Vector3 offset;
        public Vector3 direction;
        public Vector3 right;


        Matrix worldMatrix;
        public Matrix viewMatrix;
        public Matrix projectionMatrix;
        public Matrix reflectionViewMatrix;
        public Matrix reflectedSkyViewMatrix;

        public Viewport viewport;
        public Rectangle viewportRect;

        public void Initialize()
        {
            viewportRect = new Rectangle();

            lookAt = new Vector3(0, 0, 0);
            position = new Vector3(0, 0, 0);
            offset = new Vector3(0f, 300f, -900f);
            upVector = new Vector3(0f, 1f, 0f);
            direction = Vector3.Forward;
        }

        public void Reset()
        {
            offset = new Vector3(0f, 300f, -900f);
            upVector = new Vector3(0f, 1f, 0f);
            direction = Vector3.Forward;
        }

        public void Update(float waterHeight)
        {
            worldMatrix = Matrix.Identity;
            viewMatrix = Matrix.CreateLookAt(position, lookAt, upVector);

            projectionMatrix = Matrix.CreatePerspectiveFieldOfView(
                MathHelper.ToRadians(45.0f),
                viewport.AspectRatio,
                1.0f, 10000.0f);

            // Normalizing needs position and lookAt to differ; right is then perpendicular to both
            // the view line and the up vector.
            direction = lookAt - position;
            direction.Normalize();
            right = Vector3.Cross(direction, upVector);

            reflCameraPosition = position;
            // Mirrors heights about the water: y becomes 2h - y, so with waterHeight 10 a camera
            // at Y 300 moves to Y -280.
            reflCameraPosition.Y = -position.Y + waterHeight * 2;
            Vector3 reflTargetPos = lookAt;
            reflTargetPos.Y = -lookAt.Y + waterHeight * 2;

            Vector3 reflUpVector = Vector3.Cross(right, (reflTargetPos - reflCameraPosition));

            Vector3 sky = position;
            sky.Y = -1 * sky.Y;

            

            reflectionViewMatrix = Matrix.CreateLookAt(reflCameraPosition, (reflTargetPos), reflUpVector);
            // The sky view keeps the mirrored eye but looks at the unmirrored target.
            reflectedSkyViewMatrix = Matrix.CreateLookAt(reflCameraPosition, lookAt, reflUpVector);
        }
    }
}
