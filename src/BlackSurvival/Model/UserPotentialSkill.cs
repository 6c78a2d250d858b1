/*
 * Potential skill a user holds, by id, with its expiry time.
 */
using System;

namespace BlackSurvival.Model
{
    public class UserPotentialSkill
    {
        public int skillId;
        public DateTime expireTime;
    }
}
