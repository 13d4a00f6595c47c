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
        public LinkedList<GroundPoint> AllGroundPoints;
        private StreamReader FileReader;
        private float slope;

        public Points(string LevelFile)
        {
            FileReader = new StreamReader(LevelFile);
            AllGroundPoints = new LinkedList<GroundPoint>();
            for (int i = 1; !FileReader.EndOfStream; ++i)
            {
                string temp = FileReader.ReadLine();
                string[] lines = temp.Split(' ');
                GroundPoint ThePoint = new GroundPoint(float.Parse(lines[0]) * 2, float.Parse(lines[1]) +1, false);
                AllGroundPoints.AddLast(ThePoint);
            }
        }

        public int HoverPos(Rover rover)
        {
            return HoverPos(rover, AllGroundPoints);
        }
        

        private int HoverPos(Rover rover, LinkedList<GroundPoint> LL)
        {
            float b;
            float a;
            int test = 0;
            int test2 = 0;
            int retVal = 0;
            for(int i = 1; i < LL.Count; ++i)
            {
                if (LL.ElementAt(i).getX() > rover.getWheel(1).CenterX && test == 0)
                    test = i;

                if (LL.ElementAt(i).getX() > rover.getWheel(2).CenterX)
                {
                    test2 = i;
                    break;
                }
            }
            if(test<=0)
                test++;
            if(test2<=0)
                test2++;

            float temp = rover.getWheel(2).CenterY - rover.getWheel(2).Radius;

            float temp2 = slopeM(rover, LL, test2) * Xpos(rover, LL,test2, 2) + LL.ElementAt(test2 - 1).getY();
            if (temp - temp * 0.04f < temp2)
            {
                var normalVector = new Vector2(0f, 1.0f);
                normalVector.Normalize();


                //position components 
                b= slopeM(rover, LL, test2) * Xpos(rover, LL, test2, 2) + LL.ElementAt(test2 - 1).getY();
                a = LL.ElementAt(test2 - 1).getX() + Xpos(rover, LL, test2, 2);
                Vector2 pointPos = new Vector2(a, b);
                
                if ( rover.getWheel(2).Center.Y < pointPos.Y)
                {
                    rover.CenterY = b;
                }
                //distance between point and wheel
                 var distance = rover.getWheel(2).Center - pointPos;





                if (slopeM(rover, LL, test2) == 0)
                {
                    b = 0.00001f * Xpos(rover, LL, test2, 2) + LL.ElementAt(test2 - 1).getY();
                    a = LL.ElementAt(test2 - 1).getX() + Xpos(rover, LL, test2, 2);
                    pointPos = new Vector2(a, b);
                    distance = rover.getWheel(2).Center - pointPos;
                    var lenghtOfOverlap = rover.getWheel(2).Radius - distance.Length();

                    if (distance.Length() < rover.getWheel(2).Radius)
                        rover.Center = rover.Center + (lenghtOfOverlap * normalVector);
                }
                else
                {
                    b = slopeM(rover, LL, test2) * Xpos(rover, LL, test2, 2) + LL.ElementAt(test2 - 1).getY();
                    a = LL.ElementAt(test2 - 1).getX() + Xpos(rover, LL, test2, 2);
                    pointPos = new Vector2(a, b);
                    distance = rover.getWheel(2).Center - pointPos;
                    var lenghtOfOverlap = rover.getWheel(2).Radius - distance.Length();

                        if (distance.Length() < rover.getWheel(2).Radius)
                            rover.Center = rover.Center + (lenghtOfOverlap * normalVector);
                    
                }
                retVal = 2;
            }
            temp = rover.getWheel(1).CenterY - rover.getWheel(1).Radius;
            temp2 = slopeM(rover, LL, test)*Xpos(rover, LL, test, 1) + LL.ElementAt(test - 1).getY();

            if (temp - temp * 0.04f < temp2)
            {
                var normalVector = new Vector2(0f, 1.0f);
                normalVector.Normalize();


                //position components 
                b =  slopeM(rover, LL, test) * Xpos(rover, LL, test, 1) + LL.ElementAt(test - 1).getY();
                a = LL.ElementAt(test - 1).getX() + Xpos(rover, LL, test, 1);
                Vector2 pointPos = new Vector2(a, b);

                if (rover.getWheel(1).Center.Y < pointPos.Y)
                {
                    rover.CenterY = b ;
                }
                //distance between point and wheel
                var distance = rover.getWheel(1).Center - pointPos;
               
                if (slopeM(rover, LL, test) == 0)
                {
                    b = 0.00001f * Xpos(rover, LL, test, 1) + LL.ElementAt(test - 1).getY();
                    a = LL.ElementAt(test - 1).getX() + Xpos(rover, LL, test, 1);
                    pointPos = new Vector2(a, b);
                    distance = rover.getWheel(1).Center - pointPos;
                    var lenghtOfOverlap = rover.getWheel(1).Radius - distance.Length();

                    if (distance.Length() < rover.getWheel(1).Radius)
                        rover.Center = rover.Center + (lenghtOfOverlap * normalVector);
                }

                else
                {
                    b = slopeM(rover, LL, test) * Xpos(rover, LL, test, 1) + LL.ElementAt(test - 1).getY();
                    a = LL.ElementAt(test - 1).getX() + Xpos(rover, LL, test, 1);
                    pointPos = new Vector2(a, b);
                    distance = rover.getWheel(1).Center - pointPos;
                    var lenghtOfOverlap = rover.getWheel(1).Radius - distance.Length();

                        if (distance.Length() < rover.getWheel(1).Radius)
                            rover.Center = rover.Center + (lenghtOfOverlap * normalVector);
                }
                if (retVal == 2)
                    retVal = 3;
                else
                    retVal = 1;
            }
            return retVal;
        }
        public bool HoverPos2(XNACS1Circle cir, LinkedList<GroundPoint> LL)
        {
            float a= cir.Center.X;
            float b = cir.Center.Y;
            int test = 0;
            for(int i=0; i < LL.Count; ++i)
            {
                if (LL.ElementAt(i).getX() > a)
                {
                    test = i;
                    break;
                }
            }
            if (test <= 0)
                test++;
            if(b<(LL.ElementAt(test).getY()- LL.ElementAt(test-1).getY())/ (LL.ElementAt(test).getX() - LL.ElementAt(test-1).getX())*(cir.CenterX-LL.ElementAt(test-1).getX())+ LL.ElementAt(test - 1).getY()+.5f)
            {
                if(((LL.ElementAt(test).getY() - LL.ElementAt(test - 1).getY()) / (LL.ElementAt(test).getX() - LL.ElementAt(test - 1).getX())) == 0)
                {
                    float slope = .01f;
                    cir.CenterY = slope * (cir.CenterX - LL.ElementAt(test - 1).getX()) + LL.ElementAt(test - 1).getY() + cir.Radius+.5f;
                    return true;
                }
                else
                {
                    cir.CenterY = ((LL.ElementAt(test).getY() - LL.ElementAt(test - 1).getY()) / (LL.ElementAt(test).getX() - LL.ElementAt(test - 1).getX())) * (cir.CenterX - LL.ElementAt(test - 1).getX()) + LL.ElementAt(test - 1).getY() + .5f;
                    return true;
                }
            }

            return false;
        }
        private float slopeM(Rover rover, LinkedList<GroundPoint> LL, int iCount)
        {
            return (LL.ElementAt(iCount).getY() - LL.ElementAt(iCount - 1).getY()) / (LL.ElementAt(iCount).getX() - LL.ElementAt(iCount - 1).getX());
        }
        private Vector2 slopeTangentVector(LinkedList<GroundPoint> LL, int iCount)
        {
            return new Vector2((LL.ElementAt(iCount).getX() - LL.ElementAt(iCount - 1).getX()), (LL.ElementAt(iCount).getY() - LL.ElementAt(iCount - 1).getY()));
        }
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
            
            if (xpos == 0)
                xpos = .0001f;
            return xpos;
        }
        public float HeroSlopeM(Rover rover)
        {

            int test = 0;
            if (rover != null)
            {
                for (int i = 1; i < AllGroundPoints.Count - 1; ++i)
                {
                    if (AllGroundPoints.ElementAt(i).getX() > rover.getWheel(1).CenterX)
                    {
                        test = i;
                        break;
                    }

                }
                if (test <= 1)
                    test++;

                return (AllGroundPoints.ElementAt(test).getY() - AllGroundPoints.ElementAt(test - 1).getY()) / (AllGroundPoints.ElementAt(test).getX() - AllGroundPoints.ElementAt(test - 1).getX());
            }
            return 0f;
        }
    }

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
