using Microsoft.Xna.Framework;
using Xunit;

namespace Tests.Xna
{
    public class MatrixTests
    {
        [Fact]
        public void RotationThenTranslationMapsRowVectorAndInverts()
        {
            // Quarter turn about Y takes (1,2,3) to (3,2,-1); the shift adds (10,20,30).
            var m = Matrix.CreateRotationY(MathHelper.PiOver2) * Matrix.CreateTranslation(10, 20, 30);
            var v = Vector3.Transform(new Vector3(1, 2, 3), m);
            Assert.True(Vector3.Distance(v, new Vector3(13, 22, 29)) < 1e-4f);
            Assert.True(Vector3.Distance(Vector3.Transform(v, Matrix.Invert(m)), new Vector3(1, 2, 3)) < 1e-4f);
        }
    }
}
