/*
 * A worker unit driven by a state machine on top of CPeople movement. addTarget sends it to a
 * building. On arrival it plays the building's work animation for the building's work time, then
 * either carries the income home in its bag or pays it at once and rests before walking back to
 * the CUnitController place. Arriving home, it unloads the bag into the level and waits, hidden
 * when invisible_wait_state is set. removeTarget, moveBackPanic and setDanceState interrupt the
 * cycle from outside, and isFreeState tells callers when it can take a new job.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    public class CWorker : CPeople
    {
        private E_WORKER_STATE state = E_WORKER_STATE.E_WAIT; //Текущее состояние рабочего
        private float work_max_timer = 1.0f; //Установленное время работы с объектом
        /// <summary>
        /// Private and not assigned in this class, so it stays 0 and the rest after work ends on
        /// the first update.
        /// </summary>
        private float wait_after_max_timer; //Установленное время ожидания после работы
        private float wait_after_current_timer = 0.0f; //Текущее время ожидания
        private float work_current_timer = 0; //Текущее время работы
        private CUniversalObject target; //Объект куда нужно бежать
        /// <summary>
        /// Private and never changed here, so income always goes into the bag.
        /// </summary>
        private bool is_bag = true; //Используется ли инвенторная сумка или кидать сразу в казну
        private WorkerBag bag; //Сумка
        private Slider timing_slider;
        public Vector3 castle_offset;
        /// <summary>
        /// When true, the worker hides while waiting and walks to the exact place position. When
        /// false, it stays visible and stops at castle_offset from it.
        /// </summary>
        public bool invisible_wait_state = true;
        Renderer starRenderer;



        /// <summary>
        /// Reads false and ignores writes when there is no star child.
        /// </summary>
        public bool starActive
        {
            get
            {
                return starRenderer ? starRenderer.enabled : false;
            }
            set
            {
                if (starRenderer)
                {
                    starRenderer.enabled = value;
                }
            }
        }

        new void Start(){
            base.Start();
            bag = new WorkerBag();
            if (CommonIncludes.getChildGameObject(this.gameObject, "timing"))
            {
                timing_slider = CommonIncludes.getChildGameObject(this.gameObject, "timing").GetComponent<Slider>();
                timing_slider.gameObject.SetActive(false);
            }
            if(invisible_wait_state){
                setVisible(false);
            }

            if(CommonIncludes.getChildGameObject(this.gameObject, "star")){
                starRenderer = CommonIncludes.getChildGameObject(this.gameObject, "star").GetComponent<Renderer>();
            }
        }

        new void Update()
        {
            base.Update();
            // E_WAIT means the worker is at home with no target, so no step runs.
            if (state != E_WORKER_STATE.E_WAIT)
            {
                goToNextState();
            }
        }

        void OnGUI() {
            // Progress shows only during WORK and only while the slider is active, which happens
            // when the work time is above 0.
            if (state == E_WORKER_STATE.E_WORK && timing_slider != null && timing_slider.IsActive())
            {
                timing_slider.value = work_current_timer / work_max_timer;
            }
        }

        public E_WORKER_STATE getCurrentState()
        {
            return state;
        }

        public void setDanceState()
        {
            // E_STOP has no case in goToNextState, so a dancing worker stays put until addTarget
            // or moveBackPanic changes its state.
            state = E_WORKER_STATE.E_STOP;
            setIdleState("dance");
        }

        /// <summary>
        /// Начинает выполнение задачи
        /// </summary>
        /// <param name="_target"></param>
        public void addTarget(CUniversalObject _target)
        {
            // _target must not be null. The worker becomes visible and runs to the building's
            // place position plus its offset.
            target = _target;
            prefix_text = "run_";
            moveTo(target.getPlacePos(), target.getOffsetPosition());
            state = E_WORKER_STATE.E_MOVE_TO;
            setVisible(true);
        }

        /// <summary>
        /// Возвращает объект, куда он направляется сейчас
        /// </summary>
        /// <returns></returns>
        public CUniversalObject getTarget()
        {
            return target;
        }

        /// <summary>
        /// Убирает с цели, если кто-то уже забрал ее себе
        /// </summary>
        /// <param name="_target"></param>
        public void removeTarget(CUniversalObject _target)
        {
            // Only the worker holding this target reacts. It rests and then walks home empty,
            // which isFreeState counts as free.
            if (target == _target)
            {
                if (timing_slider != null)
                {
                    timing_slider.gameObject.SetActive(false);
                }
                state = E_WORKER_STATE.E_WAIT_AFTER;
                setIdleState();
                target = null;
                // An unfinished job's time is dropped, so the next job starts from zero.
                work_current_timer = 0;
            }
        }

        public bool isFreeState()
        {
            // A worker heading home with an empty bag counts as free, as after removeTarget or a
            // job without income. A panicking one does not.
            return state == E_WORKER_STATE.E_WAIT || state == E_WORKER_STATE.E_WAIT_AFTER
                 || (state == E_WORKER_STATE.E_MOVE_FROM && bag.isEmpty());
        }

        /// <summary>
        /// Меняет состояние рабочего
        /// </summary>
        private bool goToNextState()
        {
            // Each call makes at most one transition. isMoving comes from CPeople and turns false
            // on arrival.
            switch (state)
            {
                case E_WORKER_STATE.E_MOVE_TO: //Рабочий идет к цели
                    if (!isMoving)
                    {
                        state = E_WORKER_STATE.E_WORK;
                        if (target)
                        {
                            // Faces the building and switches to its work animation, with a
                            // postfix when it has one. An empty animation name skips the change.
                            nextAnim(target.gameObject.transform.position);
                            if (target.getWorkerAnim() != String.Empty)
                            {
                                if (target.getWorkerPostfixAnim() != String.Empty)
                                {
                                    setStaticState(target.getWorkerAnim(), target.getWorkerPostfixAnim());
                                }
                                else
                                {
                                    setStaticState(target.getWorkerAnim());
                                }
                            }
                            // startWorking is called after the work time is read, and the timer
                            // counts from zero.
                            work_max_timer = target.getWorkTime();
                            target.startWorking();
                            if (work_max_timer > 0 && timing_slider != null)
                            {
                                timing_slider.gameObject.SetActive(true);
                            }

                        }
                    }
                    break;

                case E_WORKER_STATE.E_WORK:
                    // Example: with a 2 s work time, the job ends on the first update where the
                    // accumulated time reaches 2. Any overshoot is dropped when the timer resets
                    // to 0.
                    work_current_timer += Time.deltaTime;
                    if (work_current_timer >= work_max_timer) //Закончена работа
                    {
                        work_current_timer = 0;
                        if (target)
                        {
                            CStageIncome income = target.getCurrentStageIncome();
                            if (income != null)
                            {
                                // With the bag, income is only stored and reaches the level when
                                // the worker gets home. The walk prefix changes from run_ to
                                // cargo_.
                                if (is_bag)
                                {
                                    bag.resource = income.income_res;//Анимация не переносят ресурсы
                                    bag.income_object = income.income_object;
                                    state = E_WORKER_STATE.E_MOVE_FROM;
                                    prefix_text = "cargo_";
                                    if(!invisible_wait_state){
                                        moveTo(CUnitController.Instance.getPlacePos(), castle_offset);
                                    } else {
                                        moveTo(CUnitController.Instance.getPlacePos());
                                    }
                                    
                                }//Если нужно добавить ресурсы в казну и объекты в инвентарь
                                else
                                {
                                    CLevelController.Instance.addResource(income.income_res, true);
                                    foreach(CObjectCount count in income.income_object) {
                                        CLevelController.Instance.addInventoryObject(count.object_name, count.count, true);
                                    }
                                    state = E_WORKER_STATE.E_WAIT_AFTER;
                                    setIdleState();
                                }
                            }
                            else //Если у объекта нет доходов
                            {
                                state = E_WORKER_STATE.E_WAIT_AFTER;
                                setIdleState();
                            }
                            // The building is released after its income is read, in every branch.
                            target.finishWorking();
                            target = null;
                        }
                        if (timing_slider != null)
                        {
                            timing_slider.gameObject.SetActive(false);
                        }

                    }
                    break;
					
                case E_WORKER_STATE.E_WAIT_AFTER: //Ждет после работ
                    wait_after_current_timer += Time.deltaTime;
                    if (wait_after_current_timer >= wait_after_max_timer)
                    {
						wait_after_current_timer = 0;
                        state = E_WORKER_STATE.E_MOVE_FROM;
                        prefix_text = "run_";
                        // Visible waiters stop at castle_offset from the place; hidden ones go to
                        // the place itself.
                        if (!invisible_wait_state)
                        {
                            moveTo(CUnitController.Instance.getPlacePos(), castle_offset);
                        }
                        else
                        {
                            moveTo(CUnitController.Instance.getPlacePos());
                        }
                    }
                    break;
					
                case E_WORKER_STATE.E_MOVE_FROM: //Рабочий идет домой
                // Panic and normal return share this arrival handling, so cargo carried when panic
                // starts is still delivered.
                case E_WORKER_STATE.E_MOVE_BACK_PANIC: //Рабочий убегает от руин
                    if (!isMoving)
                    {
                        setIdleState();
                        if (invisible_wait_state)
                        {
                            setVisible(false);
                        }
                        state = E_WORKER_STATE.E_WAIT;
                        setEffectByName("scary_particle", false);
                        if (is_bag && !bag.isEmpty())
                        {
                            CLevelController.Instance.addResource(bag.resource, true);
                            foreach(CObjectCount count in bag.income_object) {
                                CLevelController.Instance.addInventoryObject(count.object_name, count.count, true);
                            }
                            // Clearing both fields makes isEmpty true again.
                            bag.resource = null;
                            bag.income_object = null;
                        }
                    }
                    break;

            }
            return false;
        }

        public void setCastleOffset(Vector3 _offset)
        {
            castle_offset = _offset;
        }

        public void moveBackPanic()
        {
            // Works from any state. It resets the rest timer and turns on the scary effect, which
            // arrival turns off, then sends the worker home.
            wait_after_current_timer = 0;
            state = E_WORKER_STATE.E_MOVE_BACK_PANIC;
            prefix_text = "run_";
            setEffectByName("scary_particle", true);
            if (!invisible_wait_state)
            {
                moveTo(CUnitController.Instance.getPlacePos(), castle_offset);
            }
            else
            {
                moveTo(CUnitController.Instance.getPlacePos());
            }
        }
		

    }
}
