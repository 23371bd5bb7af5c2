#!/usr/bin/env bash
# Builds the application, its stand-ins and the tests, then runs the tests. As root, the tests run
# inside a network namespace of their own (a veth pair, 10.77.0.1/24 on the test side), so that the
# DeviceIPConfig broadcasts never reach the machine's interfaces; elsewhere those tests are skipped.
set -euo pipefail
cd "$(dirname "$0")/.."

dotnet build SwitcherControl.sln

ns=switcher-test
peer=switcher-test-peer
if [ "$(id -u)" = 0 ] && command -v ip >/dev/null; then
	cleanup() { ip netns del "$ns" 2>/dev/null || true; ip netns del "$peer" 2>/dev/null || true; }
	cleanup
	trap cleanup EXIT
	ip netns add "$ns"
	ip netns add "$peer"
	ip -n "$ns" link add sc-test type veth peer name sc-peer
	ip -n "$ns" link set sc-peer netns "$peer"
	ip -n "$ns" addr add 10.77.0.1/24 dev sc-test
	ip -n "$peer" addr add 10.77.0.2/24 dev sc-peer
	ip -n "$ns" link set lo up
	ip -n "$ns" link set sc-test up
	ip -n "$peer" link set sc-peer up
	SWITCHER_TEST_NETNS=1 ip netns exec "$ns" dotnet test tests/SwitcherControl.Tests.csproj --no-build
else
	dotnet test tests/SwitcherControl.Tests.csproj --no-build
fi
