using Fenrevel.RennoVex.StaticTypes;
using Xunit;

namespace Fenrevel.Tests;

public class StaticTypesTests
{
    [Fact]
    public void Lookups_fall_back_to_unknown_and_categories_follow_their_acknowledge_rules()
    {
        Assert.Equal(ObjectTypeId.Unknown, ObjectTypes.Get((ObjectTypeId)0x7FFFFFF0).TypeId);
        Assert.Equal(SignalTypeId.Unknown, SignalTypes.Get((SignalTypeId)0x7FFFFFF0).TypeId);

        var coAlarm = SignalTypes.Get(SignalTypeId.CoAlarm);
        Assert.Equal(SignalTypeDefaultSounds.CoAlarm, coAlarm.DefaultSound);
        Assert.Equal("CO Alarm Restored", coAlarm.GetName(false));

        Assert.True(SignalCategories.Get(SignalCategoryId.Alarm).CanAcknowledge());
        Assert.False(SignalCategories.Get(SignalCategoryId.Release).CanAcknowledge());
        Assert.Contains(SignalCategories.ReportableCategories, c => c.CategoryId == SignalCategoryId.Release);
        Assert.DoesNotContain(SignalCategories.ReportableCategories, c => c.CategoryId == SignalCategoryId.Normal);
    }
}
