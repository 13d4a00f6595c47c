using System;
using System.Collections.Generic;
using XNACS1Lib;
using Microsoft.Xna.Framework;
namespace SpaceOdyssey
{
   /// <summary>
   /// Rover body that carries two wheels and two riders and switches each frame between flat,
   /// side-collision and top-collision states.
   /// </summary>
   public class Rover : XNACS1Rectangle
   {//class begin
      #region attributes
      /// <summary>
      /// Degrees added to the rotation per frame while on a left or right rock.
      /// </summary>
      private const float TILT = 3.2f;
      private Wheel wheel1;
      private Wheel wheel2;
      private enum RoverState { MovingFlat, CollidingSide, CollidingTop };
      private RoverState state;
      private Rider rider;
      public FakeRider fakeRider;
      private Vector2 curGravityVelocity;
      private RectObstacle curRectObstacle;
      private CircObstacle curCircObstacle;
      /// <summary>
      /// Horizontal speed applied directly to CenterX, clamped to plus or minus 1.5.
      /// </summary>
      private float fakeVelocity;
      /// <summary>
      /// Rider lean offset, clamped to plus or minus Width / 2 (7.5 at width 15).
      /// </summary>
      private float distAppart;
      #endregion

      public Rover()
      {
      Width = 15;
      Height = 8;
      Center = new Vector2(50, 20);
      Texture = "ApolloRover2";
      state = RoverState.MovingFlat;
      wheel1 = new Wheel(new Vector2(CenterX + Width / 2 - 3, CenterY - Height / 2 + 3));
      wheel2 = new Wheel(new Vector2(CenterX - Width / 2 + 3, CenterY - Height / 2 + 3));

      rider = new Rider();
      fakeRider = new FakeRider();

      distAppart = 0;
      fakeVelocity = 0;
      curGravityVelocity = new Vector2();      
      }

      public bool Update(List<RectObstacle> rectList, List<CircObstacle> circList, List<Metor> meteorList,
            int hitGround, XNACS1Rectangle cur_fuel)
      {
      float gpX = XNACS1Base.GamePad.ThumbSticks.Left.X;
      float gpX2 = XNACS1Base.GamePad.ThumbSticks.Right.X;
      
      // The state is chosen from curRectObstacle as left by the previous frame's collision pass,
      // so a collision found below affects the next frame.
      transitionState();
      processState(hitGround);
      if (hitGround == 0)
      {
         curGravityVelocity.Y = SpaceOdyssey.GRAVITY;
      }
      else
      {
         curGravityVelocity.Y = 0;
      }

      updateVelocity(gpX);
      CenterX += fakeVelocity;
      // The rover can never go left of x = 50, its starting x.
      if (CenterX < 50) CenterX = 50;
      rotate(hitGround);

      isColliding(rectList);
      isColliding(circList);
      updateWheels();
      updateRider(gpX2);
      // Returns true once the fuel bar is nearly empty. Shrinking by 0.006 and moving the center
      // by half that keeps the bar's left edge fixed.
      if (cur_fuel.Width < 0.05f) return true;
      cur_fuel.Width -= 0.006f;
      cur_fuel.CenterX -= 0.003f;
      return false;
      }

      //Getter for fake velcoty
      public float getFakeVelocity() { return fakeVelocity; }

      //Getter for wheel
      public Wheel getWheel(int i)
      {
         // Any index other than 1 returns wheel2.
         if (i == 1) return wheel1;
         return wheel2;
      }

      //Getter for bottom-left corner of rover
      public Vector2 getBottomLeftPt()
      {
         return MinBound;
      }

      //Getter for bottom-right corner of rover
      public Vector2 getBottomRightPt()
      {
         return MinBound + VelocityDirection * Width;
      }

      //Rotate by correct angle according to rock surface angle
      private void rotate(int i)
      {
         // 0 means airborne, 1 a left rock and 2 a right rock. Any other value leaves the rotation
         // unchanged.
         switch (i)
         {
            case 0:
               if (distAppart < 0) RotateAngle += 3;
               else if (distAppart > 0) RotateAngle -= 3;
               break;
            case 1: //left rock
               RotateAngle -= TILT;
               if (distAppart < 0) RotateAngle -= 0.7f;
               else if (distAppart > 0) RotateAngle += 0.7f;
               break;
            case 2: //right rock
               RotateAngle += TILT;
               if (distAppart < 0) RotateAngle += 0.7f;
               else if (distAppart > 0) RotateAngle -= 0.7f;
               break;
         }
      }



      //Update velocity according to button pressing
      private void updateVelocity(float addToFakeVelocity)
      {
         // With no stick input, speed decays by 0.05 per frame. A full stick adds 0.1 per frame,
         // reaching the 1.5 cap in 15 frames.
         if (addToFakeVelocity == 0)
         {
            if (fakeVelocity > 0) fakeVelocity -= 0.05f;
            else if (fakeVelocity < 0) fakeVelocity += 0.05f;
         }
         else fakeVelocity += addToFakeVelocity / 10;
         if (fakeVelocity > 1.5) fakeVelocity = 1.5f;
         else if (fakeVelocity < -1.5) fakeVelocity = -1.5f;
      }

      //Update position of wheels according to position of rover
      private void updateWheels()
      {
         // wh is the facing direction and wv is its perpendicular. Wheels are inset by their
         // radius so they sit inside the body, with wheel1 trailing and wheel2 leading.
         Vector2 wh = new Vector2(base.VelocityDirection.X, base.VelocityDirection.Y);
         Vector2 wv = new Vector2(-base.VelocityDirection.Y, base.VelocityDirection.X);
         wv.Normalize();
         float wheelXCoord = Width / 2 - wheel1.Radius;
         float wheelYCoord = Height / 2 - wheel1.Radius;
         Vector2 userVelX = wh * wheelXCoord;
         Vector2 userVelY = wv * wheelYCoord;
         wheel1.Center = this.Center - userVelX - userVelY;
         wheel2.Center = this.Center + userVelX - userVelY;
      }

      //Update center and color of rider
      private void updateRider(float xMove)
      {
         // With no input, the lean is quartered until within 0.5, then snapped to zero: 6, then
         // 1.5, then 0.375, then 0.
         if (xMove == 0)
         {
            if (Math.Abs(distAppart) > 0.5) distAppart /= 4;
            else distAppart = 0.0f;
         }
         else
         {
            distAppart += (xMove * 2);
            if (distAppart > Width / 2) distAppart = Width / 2;
            else if (distAppart < -(Width / 2)) distAppart = -(Width / 2);
         }
         rider.Update(distAppart, Velocity, Center);
         fakeRider.Update(distAppart, Velocity, Center, RotateAngle);
      }


      /**** All methods used for collision processing ****/
      #region Methods used for collision-processing

      //Called to transition between states of the the rover
      private void transitionState()
      {
         // Side to top happens when the rover center is strictly inside the obstacle's x span.
         // Leaving the x overlap clears the obstacle and returns to flat.
         switch (state)
         {
            case RoverState.MovingFlat:
               if (curRectObstacle != null)
                  state = RoverState.CollidingSide;
               break;
            case RoverState.CollidingSide:
               // curRectObstacle is non-null here: this state is entered only when it is set, and
               // it is cleared only on leaving the state.
               if (!validSideState(curRectObstacle))
               {
                  state = RoverState.MovingFlat;
                  curRectObstacle = null;
               }
               else if (inRockbounds(curRectObstacle)) state = RoverState.CollidingTop;
               break;
            case RoverState.CollidingTop:
               if (!inRockbounds(curRectObstacle)) state = RoverState.CollidingSide;
               break;

         }
      }


      //Calls different methods based on state of the rover
      private void processState(int hitGround)
      {
         switch (state)
         {
            case RoverState.MovingFlat: moveFlat(hitGround); break;
            case RoverState.CollidingSide: collideSide(); break;
            case RoverState.CollidingTop: collideTop(); break;
         }
      }

      //If rover has not yet collided, all this method does is update position by gravity
      private void moveFlat(int hitGround)
      {
         // The condition reduces to hitGround != 3, so gravity applies unless hitGround is 3.
         if (!(hitGround == 3 && !(hitGround == 1 ^ hitGround == 2))) CenterY += SpaceOdyssey.GRAVITY;
      }

      //If rover colliding with side, process state by moving according to rock and gravity
      private void collideSide()
      {
         // Sinks 0.275 per frame; the top state uses half that.
         CenterY += -.275f;
         move(curRectObstacle);
      }

      //If rover colliding with top, process state by moving according to rock and gravity
      private void collideTop()
      {
         if (curRectObstacle == null || !Collided(curRectObstacle))
         {
            CenterY += -.1375f;
            return;
         }
         if (wheel1.Collided(curRectObstacle) && wheel2.Collided(curRectObstacle))
         {
            // The angle is corrected only when the magnitudes differ by more than 3 degrees,
            // stepping 30% of the gap. For example, 20 against 10 moves to 17. Obstacles angled
            // between -1 and 1 get no correction.
            float angleChange = Math.Abs(RotateAngle) - Math.Abs(curRectObstacle.RotateAngle);
            if (angleChange > 3)
            {
               if (curRectObstacle.RotateAngle >= 1)
               {
                  if (RotateAngle < curRectObstacle.RotateAngle)
                     RotateAngle += angleChange * .3f;
                  else
                     RotateAngle -= angleChange * .3f;
               }
               if (curRectObstacle.RotateAngle < -1)
               {
                  if (RotateAngle > curRectObstacle.RotateAngle)
                     RotateAngle -= angleChange * .3f;
                  else
                     RotateAngle += angleChange * .3f;
               }
            }
            return;
         }
         // When only one wheel touches near the top, the rover tips toward it by 5.5 degrees.
         // wheel2 allows a 4-unit margin, against 2 for wheel1.
         if (wheel1.Collided(curRectObstacle) && (CenterY - curRectObstacle.CenterY < Height / 2 + curRectObstacle.Height / 2 + 2))
         {
            RotateAngle -= 5.5f;
            CenterY += -.1375f;
            return;
         }
         if (wheel2.Collided(curRectObstacle) && (CenterY - curRectObstacle.CenterY < Height / 2 + curRectObstacle.Height / 2 + 4))
         {
            RotateAngle += 5.5f;
            CenterY += -.1375f;
         }

      }

      // Returns true if the rover is in the range where it can collide with the side of a rectangle obstacle
      public bool validSideState(RectObstacle obs)
      {
         float centerDistanceX = Math.Abs(this.Center.X - obs.CenterX);
         float halfWidthSum = (this.Width / 2) + (obs.Width / 2);
         return centerDistanceX < halfWidthSum;
      }

      // Returns true is the rover is between the side bounds of a rectangle obstacle
      public bool inRockbounds(RectObstacle obs)
      {
         if (obs == null) return false;
         bool b1 = (this.CenterX > obs.CenterX - obs.Width / 2);
         bool b2 = (this.CenterX >= obs.CenterX + obs.Width / 2);
         return (b1 && !b2);
      }

      // Returns true if the rover collides with any rectangle obstacle
      // Sets curRectObstacle to the obstacle with which it collides
      private bool isColliding(List<RectObstacle> rectList)
      {
         bool hasHitEdge = false;
         // Every overlapping obstacle is resolved in list order, and the last one stays current.
         // It is not reset when nothing collides.
         for (int i = 0; i < rectList.Count; i++)
         {
            if (Collided(rectList[i]))
            {
               curRectObstacle = rectList[i];
               collideSquare(curRectObstacle);
               hasHitEdge = true;
            }
         }
         return hasHitEdge;
      }

      // Returns true if the rover collides with any circle obstacle
      // Sets curCircObstacle to the obstacle with which it collides
      private bool isColliding(List<CircObstacle> circList)
      {
         bool hasHitEdge = false;
         for (int i = 0; i < circList.Count; i++)
         {
            if (Collided(circList[i]))
            {
               curCircObstacle = circList[i];
               collideCircle(curCircObstacle);
               hasHitEdge = true;
            }
         }
         return hasHitEdge;
      }

      // The method that handles vector processing of collision with top or bottom of a rectangle obstacle
      public void collideSquare(RectObstacle block)
      {
         // Only one wheel is resolved per block, and wheel1 wins.
         if (wheel1.Collided(block)) collideObstacle(block, wheel1);
         else if (wheel2.Collided(block)) collideObstacle(block, wheel2);
         move(block);
      }

      // The method that handles vector processing of collision with the side of a rectangle obstacle
      private void collideObstacle(XNACS1Rectangle block, Wheel wheel)
      {
         // dotprod is the rover's distance along the block axis, and offpos is the unit vector
         // from that axis to the rover. vertUnitDistance is the perpendicular overlap.
         Vector2 unitv = block.VelocityDirection;
         Vector2 roverRockvector = this.Center - block.Center;
         float dotprod = Vector2.Dot(roverRockvector, unitv);
         Vector2 posvec = block.Center + dotprod * unitv;
         Vector2 offpos = this.Center - posvec;
         float magnitude = offpos.Length();
         offpos /= magnitude;
         float vertUnitDistance = block.Height / 2 + this.Height / 2 - magnitude;
         // Past the block's end, the push-out goes along the smaller overlap. Otherwise the rover
         // is pushed out only perpendicularly.
         if (Math.Abs(dotprod) > block.Width / 2)
         {
            float horzUnitDistance = block.Width / 2 + this.Width / 2 - Math.Abs(dotprod);
            if (vertUnitDistance < horzUnitDistance)
            {
               if (vertUnitDistance > 0)
               {
                  Center += vertUnitDistance * offpos;
                  if (wheel.CenterY - wheel.Radius >= block.CenterY + block.Height / 2 - (block.CenterY + block.Height / 2) * 0.06f)
                     CenterX += fakeVelocity;
               }
            }
            else if (horzUnitDistance > 0)
            {
               Vector2 temp = horzUnitDistance * unitv;
               if (dotprod > 0)
                  this.Center += temp;
               else
                  this.Center -= temp;
            }
         }
         else
         {
            if (vertUnitDistance > 0)
            {
               Center += vertUnitDistance * offpos;
            }
         }
      }

      // The method that moves a rover according to the side of a rectangle obstacle with which it has collided
      private void move(RectObstacle rock)
      {
         // A stationary rover neither tilts nor climbs. The tilt stops at 10 degrees unless the
         // rider leans into it.
         if (fakeVelocity == 0) return;
         if (base.LeftOf(rock))
         {
            if (Math.Abs(RotateAngle) < 10 || distAppart < 0)
               RotateAngle += 3;
         }
         else if (RightOf(rock))
         {
            if (Math.Abs(RotateAngle) < 10 || distAppart > 0)
               RotateAngle -= 3;
         }
         // This is the climb angle in degrees: a rock of height 4 against width 15 gives about
         // 15.5. A rock taller than Width makes Asin NaN, so the rover never advances.
         float angle = (float)(Math.Abs(Math.Asin(rock.Height / Width)) * (180 / Math.PI));
         if (Math.Abs(RotateAngle) >= angle)
         {
            Center += fakeVelocity * VelocityDirection;
         }
      }

      // The methodthat handles vector processing of collision with a circle obstacle
      public void collideCircle(CircObstacle rock)
      {
         // Unlike rectangles, both wheels can push off in the same frame.
         if (wheel1.Collided(rock)) Reflect(rock, wheel1);
         if (wheel2.Collided(rock)) Reflect(rock, wheel2);
         move(rock);
      }

      // Method that processes the vector of the bounce between a wheel and circle obstacle
      private void Reflect(XNACS1Circle c2, XNACS1Circle c1)
      {
         // Halving and then doubling moves the rover by the full overlap. For example, radii 2 and
         // 3 at distance 4 push it 1 unit away.
         Vector2 n = c2.Center - c1.Center;
         float distance = n.Length();
         float dp = c2.Radius + c1.Radius - distance;
         n = n / distance;
         if (dp > 0)
         {
            dp *= 0.5f;
            this.Center -= 2 * dp * n;
         }
      }

      // Method that tilts the rover against a circle obstacle
      private void move(CircObstacle rock)
      {
         // Zero speed tilts the same way as forward motion.
         if (fakeVelocity < 0) RotateAngle -= 3;
         else RotateAngle += 3;
      }

      #endregion

   }//class end
}
