/*
 * Loads a polyline of ground points from a level file and keeps the rover and other circles
 * resting on it. The constructor reads one point per line into AllGroundPoints in file order. Each
 * query then finds the segment under an x position by scanning for the first point whose x exceeds
 * it, so the queries rely on x increasing along the list. HoverPos interpolates the ground height
 * under each rover wheel and lifts the rover out of the ground, HoverPos2 does the same for a
 * single circle, and HeroSlopeM reports the slope under wheel 1. GroundPoint holds one coordinate
 * pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using XNACS1Lib;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SpaceOdyssey
{
    public class Points
    {
        /// <summary>
        /// Ground polyline in file order, read by HoverPos and HeroSlopeM; HoverPos2 takes its list
        /// as a parameter instead.
        /// </summary>
        public LinkedList<GroundPoint> AllGroundPoints;
        private StreamReader FileReader;
        private float slope;

        public Points(string LevelFile)
        {
            FileReader = new StreamReader(LevelFile);
            AllGroundPoints = new LinkedList<GroundPoint>();
            // Each line must hold an x and a y separated by one space; float.Parse throws on a
            // missing or non-numeric value.
            for (int i = 1; !FileReader.EndOfStream; ++i)
            {
                string line = FileReader.ReadLine();
                string[] values = line.Split(' ');
                // x is doubled and y raised by one, so the line "10 5" becomes the point (20, 6);
                // no marker circle is created.
                GroundPoint ThePoint = new GroundPoint(float.Parse(values[0]) * 2, float.Parse(values[1]) +1, false);
                AllGroundPoints.AddLast(ThePoint);
            }
        }

        /// <summary>
        /// Runs the contact test against AllGroundPoints and returns 0 when neither wheel touches,
        /// 1 for wheel 1 only, 2 for wheel 2 only and 3 for both.
        /// </summary>
        public int HoverPos(Rover rover)
        {
            return HoverPos(rover, AllGroundPoints);
        }
        

        /// <summary>
        /// Wheel 2 is tested and corrected first, then wheel 1 is tested against the rover position
        /// as wheel 2's correction left it.
        /// </summary>
        private int HoverPos(Rover rover, LinkedList<GroundPoint> LL)
        {
            float b;
            float a;
            int segment1 = 0;
            int segment2 = 0;
            int retVal = 0;
            // segment1 and segment2 become the index of the first point past each wheel's center
            // X, which is the end of the segment under that wheel; the loop stops at wheel 2's
            // point, so if wheel 2 is reached first, segment1 stays 0.
            for(int i = 1; i < LL.Count; ++i)
            {
                if (LL.ElementAt(i).getX() > rover.getWheel(1).CenterX && segment1 == 0)
                    segment1 = i;

                if (LL.ElementAt(i).getX() > rover.getWheel(2).CenterX)
                {
                    segment2 = i;
                    break;
                }
            }
            // An index of 0 (no point past the wheel) is moved to 1, so the first segment is used
            // and index - 1 stays in range.
            if(segment1<=0)
                segment1++;
            if(segment2<=0)
                segment2++;

            float wheelBottom = rover.getWheel(2).CenterY - rover.getWheel(2).Radius;

            // Ground height by linear interpolation, slope times the wheel's x offset from the
            // segment start plus that point's y; points (0,0) and (10,5) with the wheel at x = 4
            // give 0.5 * 4 + 0 = 2.
            float groundY = slopeM(rover, LL, segment2) * Xpos(rover, LL,segment2, 2) + LL.ElementAt(segment2 - 1).getY();
            // Contact counts when 96% of the wheel bottom lies below the ground height, so a
            // bottom at 25 compares 24 against groundY and allows a small gap above the surface.
            if (wheelBottom - wheelBottom * 0.04f < groundY)
            {
                var normalVector = new Vector2(0f, 1.0f);
                normalVector.Normalize();


                //position components 
                b= slopeM(rover, LL, segment2) * Xpos(rover, LL, segment2, 2) + LL.ElementAt(segment2 - 1).getY();
                a = LL.ElementAt(segment2 - 1).getX() + Xpos(rover, LL, segment2, 2);
                Vector2 pointPos = new Vector2(a, b);
                
                // When the wheel's center has sunk below the ground point, the rover's center, not
                // the wheel's, is set to the ground height.
                if ( rover.getWheel(2).Center.Y < pointPos.Y)
                {
                    rover.CenterY = b;
                }
                //distance between point and wheel
                 var distance = rover.getWheel(2).Center - pointPos;





                // Both branches push the rover straight up along (0, 1) by the depth the wheel
                // still overlaps the ground point; the flat case uses a slope of 0.00001 in place
                // of zero. With radius 3 and distance 2 the rover moves up by 1.
                if (slopeM(rover, LL, segment2) == 0)
                {
                    b = 0.00001f * Xpos(rover, LL, segment2, 2) + LL.ElementAt(segment2 - 1).getY();
                    a = LL.ElementAt(segment2 - 1).getX() + Xpos(rover, LL, segment2, 2);
                    pointPos = new Vector2(a, b);
                    distance = rover.getWheel(2).Center - pointPos;
                    var lenghtOfOverlap = rover.getWheel(2).Radius - distance.Length();

                    if (distance.Length() < rover.getWheel(2).Radius)
                        rover.Center = rover.Center + (lenghtOfOverlap * normalVector);
                }
                else
                {
                    b = slopeM(rover, LL, segment2) * Xpos(rover, LL, segment2, 2) + LL.ElementAt(segment2 - 1).getY();
                    a = LL.ElementAt(segment2 - 1).getX() + Xpos(rover, LL, segment2, 2);
                    pointPos = new Vector2(a, b);
                    distance = rover.getWheel(2).Center - pointPos;
                    var lenghtOfOverlap = rover.getWheel(2).Radius - distance.Length();

                        if (distance.Length() < rover.getWheel(2).Radius)
                            rover.Center = rover.Center + (lenghtOfOverlap * normalVector);
                    
                }
                // Recorded before wheel 1 is checked, so a wheel 1 contact can turn it into 3.
                retVal = 2;
            }
            wheelBottom = rover.getWheel(1).CenterY - rover.getWheel(1).Radius;
            groundY = slopeM(rover, LL, segment1)*Xpos(rover, LL, segment1, 1) + LL.ElementAt(segment1 - 1).getY();

            if (wheelBottom - wheelBottom * 0.04f < groundY)
            {
                var normalVector = new Vector2(0f, 1.0f);
                normalVector.Normalize();


                //position components 
                b =  slopeM(rover, LL, segment1) * Xpos(rover, LL, segment1, 1) + LL.ElementAt(segment1 - 1).getY();
                a = LL.ElementAt(segment1 - 1).getX() + Xpos(rover, LL, segment1, 1);
                Vector2 pointPos = new Vector2(a, b);

                if (rover.getWheel(1).Center.Y < pointPos.Y)
                {
                    rover.CenterY = b ;
                }
                //distance between point and wheel
                var distance = rover.getWheel(1).Center - pointPos;
               
                if (slopeM(rover, LL, segment1) == 0)
                {
                    b = 0.00001f * Xpos(rover, LL, segment1, 1) + LL.ElementAt(segment1 - 1).getY();
                    a = LL.ElementAt(segment1 - 1).getX() + Xpos(rover, LL, segment1, 1);
                    pointPos = new Vector2(a, b);
                    distance = rover.getWheel(1).Center - pointPos;
                    var lenghtOfOverlap = rover.getWheel(1).Radius - distance.Length();

                    if (distance.Length() < rover.getWheel(1).Radius)
                        rover.Center = rover.Center + (lenghtOfOverlap * normalVector);
                }

                else
                {
                    b = slopeM(rover, LL, segment1) * Xpos(rover, LL, segment1, 1) + LL.ElementAt(segment1 - 1).getY();
                    a = LL.ElementAt(segment1 - 1).getX() + Xpos(rover, LL, segment1, 1);
                    pointPos = new Vector2(a, b);
                    distance = rover.getWheel(1).Center - pointPos;
                    var lenghtOfOverlap = rover.getWheel(1).Radius - distance.Length();

                        if (distance.Length() < rover.getWheel(1).Radius)
                            rover.Center = rover.Center + (lenghtOfOverlap * normalVector);
                }
                // A result of 2 becomes 3 when wheel 1 also touches; otherwise the result is 1.
                if (retVal == 2)
                    retVal = 3;
                else
                    retVal = 1;
            }
            return retVal;
        }
        /// <summary>
        /// Snaps a circle onto the polyline LL when its center lies below the line height plus 0.5
        /// at its x, and returns whether it did. Here the search starts at point 0, and an index of
        /// 0 is moved to 1.
        /// </summary>
        public bool HoverPos2(XNACS1Circle cir, LinkedList<GroundPoint> LL)
        {
            float a= cir.Center.X;
            float b = cir.Center.Y;
            int segment = 0;
            for(int i=0; i < LL.Count; ++i)
            {
                if (LL.ElementAt(i).getX() > a)
                {
                    segment = i;
                    break;
                }
            }
            if (segment <= 0)
                segment++;
            if(b<(LL.ElementAt(segment).getY()- LL.ElementAt(segment-1).getY())/ (LL.ElementAt(segment).getX() - LL.ElementAt(segment-1).getX())*(cir.CenterX-LL.ElementAt(segment-1).getX())+ LL.ElementAt(segment - 1).getY()+.5f)
            {
                // A flat segment sets the center to the line height using slope 0.01, plus the
                // radius plus 0.5; flat at y = 10, radius 2, 3 units past the start gives 0.03 +
                // 10 + 2 + 0.5 = 12.53. A sloped segment adds only 0.5.
                if(((LL.ElementAt(segment).getY() - LL.ElementAt(segment - 1).getY()) / (LL.ElementAt(segment).getX() - LL.ElementAt(segment - 1).getX())) == 0)
                {
                    float slope = .01f;
                    cir.CenterY = slope * (cir.CenterX - LL.ElementAt(segment - 1).getX()) + LL.ElementAt(segment - 1).getY() + cir.Radius+.5f;
                    return true;
                }
                else
                {
                    cir.CenterY = ((LL.ElementAt(segment).getY() - LL.ElementAt(segment - 1).getY()) / (LL.ElementAt(segment).getX() - LL.ElementAt(segment - 1).getX())) * (cir.CenterX - LL.ElementAt(segment - 1).getX()) + LL.ElementAt(segment - 1).getY() + .5f;
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Rise over run of the segment ending at point iCount; two points with the same x give an
        /// infinite or NaN slope, since float division does not throw.
        /// </summary>
        private float slopeM(Rover rover, LinkedList<GroundPoint> LL, int iCount)
        {
            return (LL.ElementAt(iCount).getY() - LL.ElementAt(iCount - 1).getY()) / (LL.ElementAt(iCount).getX() - LL.ElementAt(iCount - 1).getX());
        }
        /// <summary>
        /// Unnormalized direction from point iCount - 1 to point iCount.
        /// </summary>
        private Vector2 slopeTangentVector(LinkedList<GroundPoint> LL, int iCount)
        {
            return new Vector2((LL.ElementAt(iCount).getX() - LL.ElementAt(iCount - 1).getX()), (LL.ElementAt(iCount).getY() - LL.ElementAt(iCount - 1).getY()));
        }
        /// <summary>
        /// Horizontal offset of the chosen wheel's center from the segment start; any WheelNum
        /// other than 1 or 2 leaves it at 0.
        /// </summary>
        private float Xpos(Rover rover, LinkedList<GroundPoint> LL, int iCount, int WheelNum)
        {
            float xpos=0;
            switch (WheelNum)
            {
                case 1:
                    xpos = rover.getWheel(1).CenterX - LL.ElementAt(iCount - 1).getX();
                    break;
                case 2:
                     xpos = rover.getWheel(2).CenterX - LL.ElementAt(iCount - 1).getX();
                    break;
            }
            
            // A zero offset is replaced by 0.0001, so the result is never exactly zero.
            if (xpos == 0)
                xpos = .0001f;
            return xpos;
        }
        /// <summary>
        /// Slope of the segment under wheel 1, or 0 for a null rover. The search skips the last
        /// point. A wheel before point 1 is found at index 1, which is moved to 2, so it reads the
        /// segment from point 1 to point 2. A wheel past point Count - 2 leaves index 0, which
        /// becomes 1.
        /// </summary>
        public float HeroSlopeM(Rover rover)
        {

            int segment = 0;
            if (rover != null)
            {
                for (int i = 1; i < AllGroundPoints.Count - 1; ++i)
                {
                    if (AllGroundPoints.ElementAt(i).getX() > rover.getWheel(1).CenterX)
                    {
                        segment = i;
                        break;
                    }

                }
                if (segment <= 1)
                    segment++;

                return (AllGroundPoints.ElementAt(segment).getY() - AllGroundPoints.ElementAt(segment - 1).getY()) / (AllGroundPoints.ElementAt(segment).getX() - AllGroundPoints.ElementAt(segment - 1).getX());
            }
            return 0f;
        }
    }

    /// <summary>
    /// One ground vertex. Circ is a red marker of radius 1 made only when cirVis is true and is
    /// otherwise null; setPoint changes the stored coordinates without moving it.
    /// </summary>
    public class GroundPoint
    {
        private float m_x;
        private float m_y;
        public XNACS1Circle Circ;
        public GroundPoint(float x, float y, bool cirVis)
        {
            m_x = x;
            m_y = y;
            if (cirVis)
            {
                Circ = new XNACS1Circle(new Vector2(x, y), 1f);
                Circ.CenterColor = Color.Red;
                Circ.OutsideColor = Color.Black;
            }
        }
        public void setPoint(float x, float y)
        {
            m_x = x;
            m_y = y;
        }
        public float getX()
        {
            return m_x;
        }
        public float getY()
        {
            return m_y;
        }
    }
}
