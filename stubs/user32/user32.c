/* Stand-in for the Windows keyboard call GetKeyState of user32.dll, which the core's EscInterceptor makes on every
   cancel check. Built as libuser32.so beside each program and test output (see user32.targets), where Mono finds it
   for "user32.dll". There is no keyboard to read here, so no key is ever down: the answer is 0 (high bit clear). */
short GetKeyState(int nVirtKey)
{
    (void)nVirtKey;
    return 0;
}
