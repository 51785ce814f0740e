// Stand-in for Farseer Physics Engine 3 (XNA), which no registry serves: Body, BodyType, Fixture,
// the collision delegate and Contact, with only what Plinko calls. A body is a circle or an
// upright rectangle with one fixture.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using FarseerPhysics.Dynamics.Contacts;

namespace FarseerPhysics.Dynamics.Contacts
{
    public class Contact { }
}

namespace FarseerPhysics.Dynamics
{
    public enum BodyType { Static, Dynamic }

    public delegate bool OnCollisionEventHandler(Fixture fixtureA, Fixture fixtureB, Contact contact);

    public class Fixture
    {
        internal Fixture(Body body)
        {
            Body = body;
        }

        public Body Body { get; private set; }
    }

    public class Body
    {
        internal readonly float radius, mass, inertia;
        internal readonly Vector2 halfSize;
        internal Vector2 linearVelocity;
        internal float angularVelocity, sleepTime;
        //the bodies this one touches, each with whether the two collide
        internal readonly Dictionary<Body, bool> touching = new Dictionary<Body, bool>();
        private readonly Fixture _Fixture;
        private bool _Awake = true;

        internal Body(World world, float radius, Vector2 halfSize, float density, Vector2 position)
        {
            this.radius = radius;
            this.halfSize = halfSize;
            //only circles move, so only theirs matter
            mass = density * MathHelper.Pi * radius * radius;
            inertia = mass * radius * radius / 2;
            Position = position;
            BodyType = BodyType.Static;
            BodyId = world.bodies.Count;
            _Fixture = new Fixture(this);
            world.bodies.Add(this);
        }

        public event OnCollisionEventHandler OnCollision;

        public Vector2 Position { get; set; }
        /// <summary>
        /// Unlike Farseer, rectangles here stay upright whatever the rotation.
        /// </summary>
        public float Rotation { get; set; }
        public BodyType BodyType { get; set; }
        public float Restitution { get; set; }
        public int BodyId { get; private set; }

        public bool IsStatic
        {
            get { return BodyType == BodyType.Static; }
            set { BodyType = value ? BodyType.Static : BodyType.Dynamic; }
        }

        public bool Awake
        {
            get { return _Awake; }
            set
            {
                _Awake = value;
                sleepTime = 0;
                if (!value)
                {
                    linearVelocity = Vector2.Zero;
                    angularVelocity = 0;
                }
            }
        }

        /// <summary>
        /// Unlike Farseer, which ignores impulses on bodies that are not dynamic, this stub applies
        /// them to any.
        /// </summary>
        public void ApplyLinearImpulse(ref Vector2 impulse)
        {
            linearVelocity += impulse / mass;
            Awake = true;
        }

        public void ApplyAngularImpulse(float impulse)
        {
            angularVelocity += impulse / inertia;
            Awake = true;
        }

        //tells the handlers that this body starts touching the other; false lets the two pass through
        internal bool collide(Body other)
        {
            return OnCollision == null || OnCollision(_Fixture, other._Fixture, new Contact());
        }
    }
}
