/*
 * Holds a start value, with velocity and acceleration converted from per-time-unit rates into
 * per-step amounts.
 */
namespace UserInterface.Utilities
{
    internal class Physics2DProp
    {
        public float start;
        public float velocity;
        public float v;
        public float a;
        public float value;
        public float acceleration;

        /// <summary>
        /// 每 stepsPerTimeUnit 距离改变量
        /// </summary>
        /// <param name="start">起始值</param>
        /// <param name="velocity">速度</param>
        /// <param name="acceleration">加速度</param>
        /// <param name="stepsPerTimeUnit">每秒更新次数</param>
        public Physics2DProp(float start, float velocity, float acceleration, int stepsPerTimeUnit)
        {
            value = this.start = start;
            this.velocity = velocity;
            // Example: velocity 120 with 60 steps per unit gives v = 2 per step; acceleration 120
            // gives a = 120 / 3600 ≈ 0.033. Zero or negative acceleration leaves both acceleration
            // and a at 0.
            v = this.velocity / stepsPerTimeUnit;
            if (acceleration > 0)
            {
                this.acceleration = acceleration;
                a = this.acceleration / (stepsPerTimeUnit * stepsPerTimeUnit);
            }
            else
            {
                this.acceleration = a = 0f;
            }
        }
    }
}
