/*
 * Outcomes of creating a membership user, numbered implicitly from 0, so Success is both 0 and the
 * default value. The later members cover invalid or duplicate input, rejection, provider errors
 * and failed password rules.
 */
using QlmDbContext.Models;

namespace QlmServerUtils;

public enum MembershipCreateStatus
{
    Success,
    InvalidUserName,
    InvalidPassword,
    InvalidQuestion,
    InvalidAnswer,
    InvalidEmail,
    DuplicateUserName,
    DuplicateEmail,
    UserRejected,
    InvalidProviderUserKey,
    DuplicateProviderUserKey,
    ProviderError,
    PasswordMismatch,
    PasswordTooShort,
    PasswordRequiresNonAlphanumeric,
    PasswordRequiresDigit,
    PasswordRequiresLower,
    PasswordRequiresUpper,
    PasswordRequiresUniqueChars,
}
