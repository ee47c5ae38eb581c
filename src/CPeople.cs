/*
 * Walks a character along a waypoint path from CWaypoins, one straight leg at a time, and picks a
 * directional animation for each leg. moveTo and moveFromTo load the path as a list of waypoint
 * indices and set up the first leg. FixedUpdate calls move about every 0.02 seconds; move advances
 * along the leg and calls goToNextPoint at its end to set up the next one. Update copies the
 * computed position onto the transform while moving. A -1 at the end of the path means the final
 * leg goes to finish_point_offset instead of a waypoint.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace game
{
    public class CPeople : MonoBehaviour
    {
        /// <summary>
        /// move runs at most once per FixedUpdate, and only after 0.02 seconds have built up.
        /// </summary>
        private float max_update_timer = 0.02f;
        private float update_timer;

        public bool isMoving { get; private set; }

        /// <summary>
        /// Distance added along the current leg on each move step.
        /// </summary>
        public float speed = 0.03f;

        private Vector3 currentPosition;
        /// <summary>
        /// Waypoint indices of the current path. current_Point and next_Point index into this list,
        /// and end_Point is its last index.
        /// </summary>
        private List<int> road = new List<int>();
        private int current_Point;
        private int next_Point;
        private int end_Point;
        /// <summary>
        /// lineA and lineB are the leg's y and x extents and lineC is its length. lineC1 is the
        /// distance covered so far, lineA1 and lineB1 are the matching offsets from the leg start,
        /// and lineC_ is the step per move.
        /// </summary>
        private float lineA;
        private float lineB;
        private float lineC;
        private float lineA1;
        private float lineB1;
        private float lineC1;
        private float lineC_;


        
        /// <summary>
        /// Last waypoint reached or headed for; moveTo starts its path from here.
        /// </summary>
        private int current_point_number = -1;


        /// <summary>
        /// Animation state names are prefix_text + postfix_text, such as run_right.
        /// </summary>
        protected string prefix_text = "run_";
        /// <summary>
        /// Starting as - makes the first nextAnim call differ from it, so a clip always plays.
        /// </summary>
        protected string postfix_text = "-";

        public bool slow_effect{ get; private set; }

        /// <summary>
        /// Where the first leg starts when the character is not standing on the path's first
        /// waypoint.
        /// </summary>
        protected Vector3 start_point_offset;

        /// <summary>
        /// Target of the final leg when the path ends with -1.
        /// </summary>
        protected Vector3 finish_point_offset;

        Animator anim;
        
        protected void Start()
        {
            isMoving = false;
            anim = CommonIncludes.getChildGameObject(gameObject, "image").GetComponent<Animator>();
            currentPosition = this.transform.position;
            start_point_offset = currentPosition;
            slow_effect = false;

        }
        protected void FixedUpdate()
        {
            update_timer += Time.deltaTime;
            if (update_timer >= max_update_timer)
            {
                update_timer = 0.0f;
                if (isMoving)
                    move();
            }           

        }
        protected virtual void Update()
        {
            // A NaN position from a zero-length leg is never written to the transform.
            if (float.IsNaN(currentPosition.x))
                return;

            if (!isMoving)
                return;

            // The transform is driven from here only while moving, which is why setCurrentPosition
            // writes the transform itself.
            transform.position = currentPosition;
        }

        public void setCurrentPosition(Vector3 _position)
        {
            currentPosition = _position;
            transform.position = _position;
            start_point_offset = _position;
        }

        private void move()
        {
            lineC1 += lineC_;

            // Offsets scale with the distance covered. On a leg from (0,0) to (3,4), lineC is 5;
            // after the first move lineC1 is 0.06 (one step at setup plus one here), giving x = 3
            // * 0.06 / 5 = 0.036 and y = 0.048. The leg ends on the 166th move.
            lineB1 = lineB * lineC1 / lineC;
            lineA1 = lineA * lineC1 / lineC;

            Vector3 p_start = CWaypoins.Instance.getPoint(road[current_Point]).position;

            // Both indices at zero mean the first leg, which starts from the character's own
            // position rather than from a waypoint.
            if (current_Point == 0 && next_Point == 0)
            {
                p_start = start_point_offset;
            }

            currentPosition.x = p_start.x + lineB1;
            currentPosition.y = p_start.y + lineA1;

            // A leg of zero length gives 0 / 0 = NaN here; moving straight on to the next leg
            // avoids using that value.
            if (float.IsNaN(currentPosition.x))
            {
                goToNextPoint();
                return;
            }
            // z follows y, so characters higher on screen get a larger z than those below them.
            currentPosition.z = 5 + currentPosition.y / 10;

            if (lineC1 >= lineC)
            {
                goToNextPoint();
            }
        }

        private void goToNextPoint()
        {
            // After the first leg from the free start position the index stays on road[0], since
            // that leg ended there; every later leg advances it.
            if (next_Point != 0)
                current_Point++;

            next_Point = current_Point + 1;

            // Arriving at the end records the last real waypoint, stepping back past a trailing
            // -1, and stops the movement.
            if (current_Point == end_Point || road.Count <= next_Point)
            {
                if (road[current_Point] == -1)
                {
                    current_point_number = road[current_Point - 1];
                }
                else
                {
                    current_point_number = road[current_Point];
                }
                next_Point = current_Point;
                isMoving = false;
                return;
            }
            Vector3 p_start = CWaypoins.Instance.getPoint(road[current_Point]).position;
            Vector3 p_finish;

            if (road[next_Point] == -1)
            {
                current_point_number = road[current_Point];
                p_finish = finish_point_offset;
            }
            else
            {
                current_point_number = road[next_Point];
                p_finish = CWaypoins.Instance.getPoint(road[next_Point]).position;
            }
                

            // Legs between two points whose z is exactly 0.1 are not walked: the character jumps
            // to the end and the next leg is set up at once.
            if (p_start.z == 0.1f && p_finish.z == 0.1f)
            {
                currentPosition = p_finish;
                goToNextPoint();
                return;
            }

            lineA = p_finish.y - p_start.y;
            lineB = p_finish.x - p_start.x;
            lineC = Mathf.Sqrt(lineA * lineA + lineB * lineB);
            lineC_ = speed;
            lineC1 = lineC_;
            nextAnim(p_finish);            
        }

        public void moveFromTo(int from, int to)
        {

            road.Clear();
            // No route (null) is taken as an empty path.
            road = CWaypoins.Instance.getPath(from, to) ?? road;

            // An empty path leaves the character where it is and stops any walk under way.
            if (road.Count == 0)
            {
                isMoving = false;
                return;
            }

            current_point_number = from;

            current_Point = 0;
            next_Point = 0;
            end_Point = road.Count - 1;

            Vector3 p_start = currentPosition;
            start_point_offset = p_start;

            Vector3 p_finish = CWaypoins.Instance.getPoint(road[current_Point]).position;
            // Standing exactly on the first waypoint sends the first leg to the second one
            // instead; next_Point = 1 also marks that leg as not being the free-start leg.
            if (currentPosition == CWaypoins.Instance.getPoint(road[current_Point]).position)
            {
                next_Point = 1;
                p_finish = CWaypoins.Instance.getPoint(road[next_Point]).position;
            }

            
            lineA = p_finish.y - p_start.y;
            lineB = p_finish.x - p_start.x;
            lineC = Mathf.Sqrt(lineA * lineA + lineB * lineB);          
            lineC_ = speed;
            lineC1 = lineC_;
            

            currentPosition = p_start;
            isMoving = true;
            nextAnim(p_finish);            
        }

        /// <summary>
        /// Appends -1 so that the walk ends at _offset, unless the last waypoint already sits
        /// exactly there.
        /// </summary>
        public void moveFromTo(int from, int to, Vector3 _offset)
        {
            moveFromTo(from, to);
            if (road.Count == 0)
                return;

            if(CWaypoins.Instance.getPoint(road[road.Count-1]).position == _offset)
            {
                return;
            }

            road.Add(-1);
            end_Point = road.Count - 1;
            finish_point_offset =  _offset;
         
        }

        public void moveTo(int to)
        {
            if(current_point_number == -1)
            {
                // With no known waypoint, the one getNearPoint returns for the current transform
                // position is used as the start.
                current_point_number = CWaypoins.Instance.getNearPoint(transform.position);
            }

            int from = this.current_point_number;
            
            road.Clear();
            road = CWaypoins.Instance.getPath(from, to) ?? road;

            if (road.Count == 0)
            {
                isMoving = false;
                return;
            }


            current_Point = 0;
            next_Point = 0;
            end_Point = road.Count - 1;

            Vector3 p_start = currentPosition;
            start_point_offset = p_start;

            Vector3 p_finish = CWaypoins.Instance.getPoint(road[current_Point]).position;

            if (currentPosition == CWaypoins.Instance.getPoint(road[current_Point]).position)
            {
                next_Point = 1;
                p_finish = CWaypoins.Instance.getPoint(road[next_Point]).position;
            }


            lineA = p_finish.y - p_start.y;
            lineB = p_finish.x - p_start.x;
            lineC = Mathf.Sqrt(lineA * lineA + lineB * lineB);
            lineC_ = speed;
            lineC1 = lineC_;
            
            currentPosition = p_start;
            isMoving = true;
            nextAnim(p_finish);
        }

        public void moveTo(int to, Vector3 _offset)
        {
            moveTo(to);
            if (road.Count == 0)
                return;

            // When the target equals the last waypoint, a 2D linecast runs from the second-to-last
            // waypoint to it. If anything is hit, the last waypoint becomes -1 and the point of
            // the last hit becomes the finish, so the character stops there. With no hits the path
            // is left as it is.
            if (CWaypoins.Instance.getPoint(road[road.Count - 1]).position == _offset)
            {
                Vector3 p_last = CWaypoins.Instance.getPoint(road[road.Count - 1]).position;
                Vector3 p_before_last = CWaypoins.Instance.getPoint(road[road.Count - 2]).position;

                RaycastHit2D[] hits = Physics2D.LinecastAll(p_before_last, p_last);

                if (hits.Length > 0)
                {
                    Vector2 _offset_pos = hits[hits.Length - 1].point;

                    road[road.Count - 1] = -1;
                    finish_point_offset = _offset_pos;
                }

                return;
            }

            road.Add(-1);
            end_Point = road.Count - 1;
            finish_point_offset = _offset;
        }
        
        /// <summary>
        /// Picks the walk animation from the direction to p_next_position. The quadrant decides the
        /// side, and a diagonal is chosen unless one axis is at least three times the other. Moving
        /// 4 right and 1 down gives right, since 4 / 3 is not below 1; moving 2 right and 1 down
        /// gives right_bottom.
        /// </summary>
        public void nextAnim(Vector3 p_next_position)
        {
            string _postfix_text = postfix_text;
            

            // Nothing plays once next_Point is past the end of the path.
            if (road.Count <= next_Point)
                return;

            Vector3 p = currentPosition;

            float x1 = p.x;
            float y1 = p.y;
            float x2 = p_next_position.x;
            float y2 = p_next_position.y;


            if (x1 <= x2 && y1 >= y2)
            {
                if (x2 - x1 > (y1 - y2))
                {
                    if ((x2 - x1) / 3 < (y1 - y2))
                        _postfix_text = "right_bottom";//right_bottom anim
                    else
                        _postfix_text = "right";//right anim
                }
                else
                {
                    if ((y1 - y2) / 3 < (x2 - x1))
                        _postfix_text = "right_bottom";//right_bottom anim
                    else
                        _postfix_text = "bottom";//bottom anim
                }
            }
            else
                if ((x1 >= x2 && y1 >= y2))
            {
                if (x1 - x2 > (y1 - y2))
                {
                    if ((x1 - x2) / 3 < (y1 - y2))
                        _postfix_text = "left_bottom";//left_bottom anim
                    else
                        _postfix_text = "left";//left anim
                }
                else
                {
                    if ((y1 - y2) / 3 < (x1 - x2))
                        _postfix_text = "left_bottom";//left_bottom anim
                    else
                        _postfix_text = "bottom";//bottom anim
                }
            }
            else
                if (x1 >= x2 && y1 <= y2)
            {
                if (x1 - x2 > (y2 - y1))
                {
                    if ((x1 - x2) / 3 < (y2 - y1))
                        _postfix_text = "left_top";//left_top anim
                    else
                        _postfix_text = "left";//left anim
                }
                else
                {
                    if ((y2 - y1) / 3 < (x1 - x2))
                        _postfix_text = "left_top";//left_top anim
                    else
                        _postfix_text = "top";//top anim
                }
            }
            else
                if (x1 <= x2 && y1 <= y2)
            {
                if (x2 - x1 > (y2 - y1))
                {
                    if ((x2 - x1) / 3 < (y2 - y1))
                        _postfix_text = "right_top";//right_top anim
                    else
                        _postfix_text = "right";//right anim
                }
                else
                {
                    if ((y2 - y1) / 3 < (x2 - x1))
                        _postfix_text = "right_top";//right_top anim
                    else
                        _postfix_text = "top";//top anim
                }
            }

            // A clip plays only when the direction changes, so repeated calls on the same heading
            // do not restart it.
            if (postfix_text != _postfix_text)
            {
                postfix_text = _postfix_text;
                anim.Play(prefix_text + postfix_text);
            }
            

        }

        /// <summary>
        /// Clearing the prefix makes the state name the postfix alone. Later direction changes then
        /// play bare direction names until setPrefixText restores a prefix.
        /// </summary>
        public void setIdleState()
        {
            prefix_text = String.Empty;
            postfix_text = "sit";
            anim.Play(prefix_text + postfix_text);
            isMoving = false;
        }

        public void setIdleState(string _state)
        {
            prefix_text = String.Empty;
            postfix_text = _state;
            anim.Play(prefix_text + postfix_text);
            isMoving = false;
        }

        public void setStaticState(string _prefix, string _postfix)
        {
            prefix_text = _prefix;
            postfix_text = _postfix;
            anim.Play(prefix_text + postfix_text);
        }

        public void setStaticState(string _prefix)
        {
            prefix_text = _prefix;
            // Keeps the current postfix, so only the prefix part of the state name changes.
            anim.Play(prefix_text + postfix_text);
        }

        public void setPrefixText(string _prefix)
        {
            prefix_text = _prefix;
        }

        public void setPostfixText(string _postfix)
        {
            postfix_text = _postfix;
        }

        /// <summary>
        /// Hides or shows the sprite and disables or enables its animator; the fast_particle and
        /// star children are toggled only if they exist.
        /// </summary>
        public void setVisible(bool b)
        {
            CommonIncludes.getChildGameObject(gameObject, "image").GetComponent<Animator>().enabled = b;
            CommonIncludes.getChildGameObject(gameObject, "image").GetComponent<SpriteRenderer>().enabled = b;
            if(CommonIncludes.getChildGameObject(gameObject,"fast_particle") != null)
            CommonIncludes.getChildGameObject(gameObject, "fast_particle").GetComponent<ParticleSystem>().enableEmission = b;
            if (CommonIncludes.getChildGameObject(gameObject, "star") != null)
                CommonIncludes.getChildGameObject(gameObject, "star").SetActive(b);
            
        }

        public void setSlowEffect(bool b)
        {
            // This only records the flag and toggles the slow_particle child when present; speed
            // is not changed here.
            slow_effect = b;

            if (CommonIncludes.getChildGameObject(gameObject, "slow_particle"))
            {                
                CommonIncludes.getChildGameObject(gameObject, "slow_particle").SetActive(b);
            }
        }

        public void setFastEffect(bool b)
        {
            if (CommonIncludes.getChildGameObject(gameObject, "fast_particle"))
                CommonIncludes.getChildGameObject(gameObject, "fast_particle").SetActive(b);
        }

        public void setEffectByName(string _name, bool b)
        {
            if (CommonIncludes.getChildGameObject(gameObject, _name))
                CommonIncludes.getChildGameObject(gameObject, _name).SetActive(b);
        }

        public void pauseMove(bool b)
        {
            // The leg state is kept, so pauseMove(false) resumes the current leg from where it
            // stopped.
            isMoving = !b;
        }
    }
}
