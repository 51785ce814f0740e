// Stand-in for Farseer Physics Engine 3 (XNA), which no registry serves: the World of
// FarseerPhysics.Dynamics, with only what Plinko calls. Dynamic circles fall under gravity
// and bounce off static circles and upright rectangles; nothing else collides.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Collision { }
namespace FarseerPhysics.Controllers { }

namespace FarseerPhysics.Dynamics
{
    public class World
    {
        private const float TimeToSleep = 0.5f, LinearSleepTolerance = 0.01f, AngularSleepTolerance = MathHelper.Pi / 90;
        private const float Friction = 0.2f, LinearSlop = 0.005f, VelocityThreshold = 1f, MaxMovePerStep = 0.02f;

        internal readonly List<Body> bodies = new List<Body>();
        private Vector2 _Gravity;

        public World(Vector2 gravity)
        {
            _Gravity = gravity;
        }

        public void Step(float seconds)
        {
            foreach (Body body in bodies)
            {
                if (body.IsStatic || !body.Awake)
                    continue;
                //sub-steps short enough that the body never jumps through another
                int steps = Math.Max(1, (int)Math.Ceiling(
                    (body.linearVelocity.Length() + _Gravity.Length() * seconds) * seconds / MaxMovePerStep));
                float h = seconds / steps;
                for (int i = 0; i < steps; i++)
                {
                    body.linearVelocity += _Gravity * h;
                    body.Position += body.linearVelocity * h;
                    body.Rotation += body.angularVelocity * h;
                    // Unlike Farseer, dynamic bodies here collide only with static ones, never
                    // with each other.
                    foreach (Body other in bodies)
                    {
                        if (other.IsStatic)
                            collide(body, other);
                    }
                }
                if (body.linearVelocity.Length() < LinearSleepTolerance && Math.Abs(body.angularVelocity) < AngularSleepTolerance)
                {
                    body.sleepTime += seconds;
                    if (body.sleepTime >= TimeToSleep)
                        body.Awake = false;
                }
                else
                {
                    body.sleepTime = 0;
                }
            }
        }

        //pushes the circle out of a static body, bounces it and applies friction at the contact
        private void collide(Body body, Body other)
        {
            Vector2 closest = other.radius > 0 ? other.Position
                : Vector2.Clamp(body.Position, other.Position - other.halfSize, other.Position + other.halfSize);
            Vector2 normal = body.Position - closest;
            float distance = normal.Length();
            float depth = body.radius + other.radius - distance;
            if (depth <= -LinearSlop || distance == 0)
            {
                body.touching.Remove(other);
                return;
            }
            if (depth <= 0)
                return;
            if (!body.touching.ContainsKey(other))
                body.touching[other] = body.collide(other);
            if (!body.touching[other])
                return;
            normal /= distance;
            body.Position += normal * depth;
            float normalSpeed = Vector2.Dot(body.linearVelocity, normal);
            if (normalSpeed >= 0)
                return;
            float restitution = -normalSpeed > VelocityThreshold ? Math.Max(body.Restitution, other.Restitution) : 0;
            float normalImpulse = -(1 + restitution) * normalSpeed * body.mass;
            body.linearVelocity += normalImpulse / body.mass * normal;
            //a solid disc stops slipping at the contact under an impulse of a third of its mass times the slip
            Vector2 tangent = new Vector2(-normal.Y, normal.X);
            float slip = Vector2.Dot(body.linearVelocity, tangent) - body.angularVelocity * body.radius;
            float tangentImpulse = MathHelper.Clamp(slip * body.mass / 3, -Friction * normalImpulse, Friction * normalImpulse);
            body.linearVelocity -= tangentImpulse / body.mass * tangent;
            body.angularVelocity += tangentImpulse * body.radius / body.inertia;
        }
    }
}
