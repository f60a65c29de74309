/*
 * Moves a sky object around the navigator along a lopsided ellipse, with a temporary speed and
 * roll boost. Update refreshes the boost, advances a private clock only at full infoFade, places
 * the object on the ellipse, aims it along the path, and stores position, direction, rotation and
 * scale for other code to read. Accelerate starts a 5.5 s countdown, which UpdateBoost turns into
 * a boost that rises over 0.5 s and falls over 5 s.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Evrerel.MathLib;

namespace Evrerel.Sky
{
    public class Santa : SkyObject, IInfoObject
    {
        const float ACCELERATION_TIME = 0.5f;
        const float DECELERATION_TIME = 5f;
        const float BOOST_AMPLITUDE = 10f;

        public Santa()
        {
            name = "Santa";
            // Each instance gets a random yaw about the up axis, so the orientation of the path
            // differs between instances.
            ellipseRotation = Quaternion.AngleAxis(UnityEngine.Random.Range(0, 360), Vector3.up);


            semiAxes = new Vector2(5, 0.5f);
            ellipseShift = Vector3.forward * 0.2f;
        }

        Vector2 semiAxes;
        Vector3 ellipseShift;
        Quaternion ellipseRotation = Quaternion.identity;

        Quaternion modelRotation = Quaternion.Euler(-90, 180, 0);

        Quaternion _rotation;
        Vector3 _scale;
        float boostTime;
        float _boost;
        Vector3 direction;
        float _santaTime;
       


        float _surfaceRadius = 0.025f * Constellation.MagicDistance;

        public float boost { get { return _boost;} }
        public override SkyObjectType type { get { return SkyObjectType.UFO; } }
        public double SurfaceRadius { get { return _surfaceRadius; } }
      
        public Quaternion rotation { get { return _rotation; } }
        public Vector3 scale { get { return _scale; } }

       

        public void Update(Vector3D navigatorPosition, QuaternionD navigatorRotation, IViewer viewer) 
        {
            float infoFade = InfoState.infoFade;

            if (infoFade <= 1e-6)
                return;

            UpdateBoost();

            // The clock only advances at full infoFade, so the object stands still while fading;
            // at boost 10 it runs 11 times faster than normal.
            if (infoFade >= 1)
                _santaTime += Time.deltaTime * (1f + _boost);

            float t = _santaTime;
            // At boost 0, one lap takes 2π/0.04, about 157 seconds of clock time.
            float theta = Mathf.Repeat(t * 0.04f, 2 * Mathf.PI);


            float cosTheta = Mathf.Cos(theta);
            float sinTheta = Mathf.Sin(theta);

            // The lower half of the path, where sin is below 0, uses a vertical semi-axis of 2.5
            // instead of 0.5, so the loop dips much further below than it rises above.
            float y = !(sinTheta < 0) ? semiAxes.y : semiAxes.y * 5;

            Vector3 p = new Vector3(semiAxes.x * cosTheta, y * sinTheta);
            Vector3 tangent = new Vector3(semiAxes.x * -sinTheta, y * cosTheta);

            // Forward follows the path tangent and up points away from the ellipse centre.
            Quaternion look = Quaternion.LookRotation(tangent, p);

            Quaternion nav = navigatorRotation;

            p = nav * ellipseRotation * (p + ellipseShift);
            look = nav * ellipseRotation * look;

            if (boost > 1e-6)
            {
                // This is progress through the boost, from 0 to 1 over 5.5 s, eased by SmoothStep
                // and mapped to one full roll around the forward axis; at boostTime 2.75 it is
                // 0.5, giving 180 degrees.
                float boostOmega = (ACCELERATION_TIME + DECELERATION_TIME - boostTime) / (ACCELERATION_TIME + DECELERATION_TIME);
                boostOmega = Mathf.SmoothStep(0, 1, boostOmega);

                float boostRotation = Mathf.Repeat(boostOmega, 1f) * 360;
                look *= Quaternion.AngleAxis(boostRotation, Vector3.forward);
            }

            look *= modelRotation;

            // While fading in, the rotation is blended from the viewer's rotation toward the
            // computed one.
            if (infoFade < 1f)
                look = Quaternion.Lerp(viewer.Rotation, look, infoFade);

            Vector3 s = Vector3.one * _surfaceRadius;

            // Position keeps the unnormalized ellipse point, scaled by MagicDistance and offset by
            // the navigator, while direction keeps only its unit vector.
            position = (Vector3D)p;
            p = p.normalized;

            _rotation = look;
            _scale = s;
            direction = p;

            position = position * Constellation.MagicDistance + navigatorPosition;
        }

        public override Vector3D GetDirection(Vector3D from) { return (Vector3D)direction; }
        public override float GetMagnitude(SkyObject sun, double JD, INavigator navigator) { return 0f; }

        public void Accelerate() 
        {
            // Calls made during a running boost are ignored rather than restarting it.
            if (boostTime > 1e-6)
                return;

            boostTime = ACCELERATION_TIME + DECELERATION_TIME;
        }

        void UpdateBoost() 
        {
            if (boostTime < 1e-6)
            {
                _boost = 0;
                return;
            }

            // Remaining time above 5 s is the acceleration phase: boostTime 5.25 gives t 0.5 and a
            // boost of 10 × 0.25 = 2.5, reaching 10 at boostTime 5.
            if (boostTime > DECELERATION_TIME)
            {
                float t = (boostTime - DECELERATION_TIME) / ACCELERATION_TIME;
                t = 1 - t;

                _boost = BOOST_AMPLITUDE * (t*t);
            }
            else 
            {
                // In the deceleration phase, boostTime 2.5 gives t 0.5 and a boost of 10 × (1 −
                // 0.25) = 7.5, falling toward 0 as boostTime nears 0.
                float t = boostTime / DECELERATION_TIME;
                t = 1 - t;

                _boost = BOOST_AMPLITUDE * (1 - t*t);
            }
            
            // boostTime can drop slightly below zero on the last frame; the early return then
            // stops updates and clears the last small boost.
            boostTime -= Time.deltaTime;
        }

        public override double TargetFov(Vector3D from, double JD)
        {
            // screenFactor is 1.5 times the long-to-short screen ratio, about 2.67 at 1920×1080;
            // the result is four times the angle that many surface radii subtend at the given
            // distance, in degrees.
            double screenFactor = 1.5 * Math.Max(Screen.width, Screen.height) / Math.Min(Screen.width, Screen.height);
            return 4 * Math.Atan2(screenFactor * SurfaceRadius, Vector3D.Distance(position, from)) * MathEx.Rad2Deg;
        }

        public override string tag { get { return "Santa"; } }
        public string galleryTag { get { return tag; } }

        public bool Allowed3D { get { return true; } }

        public string[] GetFactsIdentifiers()
        {
            return new string[] { tag };
        }

        public string GetFiguresKind()
        {
            return "Santa";
        }
        public string GetInfographicsKind()
        {
            return null;
        }
        public string GetValueForKey(string key, double JD, SkyObject sun, INavigator navigator)
        {
            return null;
        }

        public bool AtlasAvailability { get { return false; } }

        public List<string> Missions { get { return null; } }
    }
}
