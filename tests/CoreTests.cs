using System;
using System.Collections.Generic;
using System.Threading;
using IxroNix.Data;
using YKCat2;
using Xunit;

namespace IxroNix.YKM.Tests
{
    public class CoreTests
    {
        [Fact]
        public void HomingEndsHomedAndPMoveReachesTarget()
        {
            YK_Axis a = Rig.Ready(0);
            Assert.True(a.IsHomed);
            Assert.Equal(0, a.Position, 3);
            Assert.True(YK_Controler.PMove(a, 200, 5, YK_Controler.Posi_Mode.绝对));
            Assert.True(Rig.Until(() => !a.Busy));
            Assert.Equal(5, a.Position, 3);
            Assert.True(YK_Controler.PMove(a, 200, -2, YK_Controler.Posi_Mode.相对));
            Assert.True(Rig.Until(() => !a.Busy));
            Assert.Equal(3, a.Position, 3);
        }
    }
}
