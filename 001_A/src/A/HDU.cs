/*
 * ADU subclass whose initialization override simply runs ADU's own.
 */
namespace A
{
    internal sealed class HDU : ADU
    {
        private bool _targetPhoneChecked;

        protected override void I()
        {
            base.I();
        }
    }
}
